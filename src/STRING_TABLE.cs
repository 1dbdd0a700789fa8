/// <summary>
/// String tables named by enum; LocalizeUILabel.Get reads the table of the member's name.
/// </summary>
public enum STRING_TABLE
{
    UI_LABEL,
    STORE_NAME,
    STORE_DESCRIPTION,
    QUEST_TITLE,
    QUEST_DESCRIPTION,
    EQUEST_TITLE,
    EQUEST_DESCRIPTION
}
