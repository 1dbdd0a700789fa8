/*
 * Draws one slot of a hench list as a button: a thumbnail, level text, star row, race icon,
 * favorite mark and notice label, or a placeholder for empty, erase, mystery, in-party and similar
 * states. Three SetType overloads take static HenchData, player-owned HenchUserData, or only an ID
 * string. Each stores slotType, switches on it to set visibility, button state and the stored data
 * or ID, and hands the numbers to SetLevel, SetStars and SetHenchType. Each case writes only the
 * widgets it names, so colors, sprite names and enabled flags left by an earlier state carry into
 * the next.
 */
using UnityEngine;

public class UIButtonHenchSlot : MonoBehaviour
{
    /// <summary>
    /// Not every SetType overload handles every value. The HenchData overload covers IsFilled,
    /// IsEmpty, Mystery and InParty, and the string overload covers all but IsFavorite. A value
    /// without a case only records slotType.
    /// </summary>
    public enum Type
    {
        IsFilled,
        IsEmpty,
        EraseSlot,
        InParty,
        CannotEvolve,
        Mystery,
        IsFavorite,
    }

    // Member Variables
    //////////////////////////////////////////////////////
    //////////////////////////////////////////////////////
    public HenchUserData henchUserData;
    /// <summary>
    /// Written only by the HenchData overload, which sets it for IsFilled and InParty when data is
    /// given and nulls it for IsEmpty. Its Mystery case nulls henchUserData instead.
    /// </summary>
    public HenchData henchData;

    public UIButton ButtonHench;
    public UISprite SpriteEmptyBackground;
    public UISprite SpriteMaskForeground;
    public UILabel LabelSlotText;
    public UILabel LabelNotice;
    public UISprite SpriteHench;
    public UISprite SpriteHenchRace;
    public UISprite SpriteFavorite;
    public UISprite SpritHighlight;
    /// <summary>
    /// Star i is shown when i is below the count passed to SetStars.
    /// </summary>
    public UISprite[] SpriteStar;
    /// <summary>
    /// Start applies this inspector value. A slot placed as IsFilled therefore starts clickable,
    /// with no thumbnail assigned until a data overload runs.
    /// </summary>
    public Type slotType = Type.IsEmpty;

    /// <summary>
    /// Empty whenever the slot shows no hench. The string overload copies the given ID in for
    /// IsFilled and InParty.
    /// </summary>
    public string HenchID = string.Empty;
    //////////////////////////////////////////////////////
    //////////////////////////////////////////////////////



    // Start
    public void Start()
    {
        // With one argument this binds to the HenchUserData overload with data null, so only the
        // state-wide widgets change.
        SetType(slotType);
    }



    // 외부에서 슬롯 속성 설정 (Hench Data를 이용하는 경우)
    public void SetType(Type type, HenchData data)
    {
        slotType = type;

        switch (type)
        {
            case Type.IsFilled:
                SpriteMaskForeground.enabled = false;
                ButtonHench.isEnabled = true;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;

                // With null data the slot becomes clickable but keeps the previous thumbnail,
                // level, stars and race icon.
                if (data != null)
                {
                    henchData = data;
                    HenchID = data.ID;

                    // 슬롯 이미지 설정
                    SpriteHench.enabled = true;
                    // The thumbnail ID picks both the atlas from AssetBundleManager and the sprite
                    // within it.
                    SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
                    SpriteHench.spriteName = data.GetThumbnailID();

                    // 레벨 및 별 숫자 설정
                    SetLevel(data.StartLevel);
                    // The star count is the rarity enum's integer value: a value of 3 lights
                    // SpriteStar[0] to [2].
                    SetStars((int)data.Rarity);
                    
                    // 종족 설정
                    SetHenchType(data.Race);
                }

                break;
            case Type.IsEmpty:
                henchData = null;
                HenchID = string.Empty;

                // In this overload IsEmpty hides the mask, while the HenchUserData and string
                // overloads show it.
                SpriteMaskForeground.enabled = false;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = true;
                LabelNotice.text = "Empty";
                SpriteHenchRace.enabled = false;
                
                SetStars(0);
                break;

            // This case nulls henchUserData, not henchData, so a HenchData stored by an earlier
            // call stays.
            case Type.Mystery:
                henchUserData = null;
                HenchID = string.Empty;

                SpriteMaskForeground.enabled = true;
                // The mask is reused as a question-mark image. Its color is not reset, so a gray
                // tint from an earlier InParty stays on it.
                SpriteMaskForeground.spriteName = "img_question";

                SpriteEmptyBackground.enabled = false;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;
                LabelSlotText.enabled = false;
                SpriteHenchRace.enabled = false;

                SetStars(0);
                break;

            case Type.InParty:
                {
                    SpriteMaskForeground.enabled = true;
                    // Half-transparent gray over the thumbnail, together with the disabled button,
                    // goes with the In Party notice.
                    SpriteMaskForeground.color = new Color(
                                                 Color.gray.r,
                                                 Color.gray.g,
                                                 Color.gray.b,
                                                 0.5f);
                    ButtonHench.isEnabled = false;

                    if (data != null)
                    {
                        henchData = data;
                        HenchID = data.ID;

                        // 슬롯 이미지 설정
                        SpriteHench.enabled = true;
                        SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
                        SpriteHench.spriteName = data.GetThumbnailID();

                        // 레벨 및 별 숫자 설정
                        SetLevel(data.StartLevel);
                        SetStars((int)data.Rarity);

                        // 종족 설정
                        SetHenchType(data.Race);

                        // Zero alpha hides the highlight while leaving it enabled, so a later
                        // SetHenchHightLight(true) does not make it visible again.
                        if (SpritHighlight != null)
                            SpritHighlight.color = new Color(SpritHighlight.color.r, SpritHighlight.color.g, SpritHighlight.color.b, 0);
                    }

                    LabelNotice.enabled = true;
                    LabelNotice.text = "In Party";
                }
                break;
        }
    }



    public void SetType(Type type, HenchUserData data = null)
    {
        slotType = type;

        switch (type)
        {
            case Type.IsFilled:
                SpriteMaskForeground.enabled = false;
                ButtonHench.isEnabled = true;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;

                if (data != null)
                {
                    henchUserData = data;
                    HenchID = data.HenchID;

                    // 슬롯 이미지 설정
                    SpriteHench.enabled = true;
                    SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
                    SpriteHench.spriteName = data.GetThumbnailID();

                    // 레벨 및 별 숫자 설정
                    SetLevel(data.Level, data.Level == data.MaxLevel);
                    // Together with the SetLevel call before it: a Level equal to MaxLevel passes
                    // maxed true, so 30 of 30 shows Max and 29 of 30 shows 29. Stars then follow
                    // rarity, as in the HenchData overload.
                    SetStars((int)data.Rarity);

                    // 종족 설정
                    SetHenchType(data.Race);

                    // 즐겨찾기 설정
                    if (SpriteFavorite != null)
                    {
                        // The GameObject is activated first, because enabled has no visible effect
                        // on an inactive object. Enabled then mirrors IsFavorite.
                        if (SpriteFavorite.gameObject.activeSelf == false)
                        {
                            SpriteFavorite.gameObject.SetActive(true);
                        }
                        SpriteFavorite.enabled = data.IsFavorite;
                    }
                }

                break;

            case Type.IsEmpty:
                henchUserData = null;
                HenchID = string.Empty;
                // Only this overload and the string one reset the background to white when
                // emptying.
                SpriteEmptyBackground.color = Color.white;

                SpriteMaskForeground.enabled = true;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = true;
                LabelNotice.text = "Empty";
                SpriteHenchRace.enabled = false;

                SetStars(0);
                break;
            // Unlike IsEmpty, this case keeps the button clickable, and the notice shows the
            // localized LABEL_STABLE_CLEAR text from the UI_LABEL table.
            case Type.EraseSlot:
                henchUserData = null;
                HenchID = string.Empty;

                SpriteMaskForeground.enabled = true;
                ButtonHench.isEnabled = true;

                SpriteHench.enabled = false;

                LabelNotice.enabled = true;
                LabelNotice.text = LocalizeUILabel.Get("LABEL_STABLE_CLEAR", "UI_LABEL");   
                SpriteHenchRace.enabled = false;

                SetStars(0);
                break;
            case Type.InParty:
                {
                    SpriteMaskForeground.enabled = true;
                    SpriteMaskForeground.color = new Color(
                                                    Color.gray.r,
                                                    Color.gray.g,
                                                    Color.gray.b,
                                                    0.5f);
                    ButtonHench.isEnabled = false;

                    // With null data the slot is still grayed and disabled, and In Party is
                    // written over whatever thumbnail was there.
                    if (data != null)
                    {
                        henchUserData = data;
                        HenchID = data.HenchID;

                        // 슬롯 이미지 설정
                        SpriteHench.enabled = true;
                        SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
                        SpriteHench.spriteName = data.GetThumbnailID();

                        // 레벨 및 별 숫자 설정
                        SetLevel(data.Level, data.Level == data.MaxLevel);
                        SetStars((int)data.Rarity);

                        // 종족 설정
                        SetHenchType(data.Race);

                        // 즐겨찾기 설정
                        if (SpriteFavorite != null)
                        {
                            if (SpriteFavorite.gameObject.activeSelf == false)
                            {
                                SpriteFavorite.gameObject.SetActive(true);
                            }
                            SpriteFavorite.enabled = data.IsFavorite;
                        }

                        if (SpritHighlight != null)
                            SpritHighlight.color = new Color(SpritHighlight.color.r, SpritHighlight.color.g, SpritHighlight.color.b, 0);
                    }

                    LabelNotice.enabled = true;
                    LabelNotice.text = "In Party";
                }
                break;

            // Returns straight after disabling the button, so every other widget and the stored
            // data keep their previous state.
            case Type.CannotEvolve:
                ButtonHench.isEnabled = false;
                return;

            case Type.Mystery:
                henchUserData = null;
                HenchID = string.Empty;

                SpriteMaskForeground.enabled = true;
                SpriteMaskForeground.spriteName = "img_question";

                SpriteEmptyBackground.enabled = false;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;
                LabelSlotText.enabled = false;
                SpriteHenchRace.enabled = false;

                SetStars(0);
                break;
            // Looks like InParty, with a gray mask and a disabled button, but it hides the notice
            // label instead of writing In Party and leaves the highlight alpha untouched.
            case Type.IsFavorite:
                {
                    SpriteMaskForeground.enabled = true;
                    SpriteMaskForeground.color = new Color(
                                                    Color.gray.r,
                                                    Color.gray.g,
                                                    Color.gray.b,
                                                    0.5f);
                    ButtonHench.isEnabled = false;

                    LabelNotice.enabled = false;
                    LabelNotice.text = string.Empty;

                    if (data != null)
                    {
                        henchUserData = data;
                        HenchID = data.HenchID;

                        // 슬롯 이미지 설정
                        SpriteHench.enabled = true;
                        SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
                        SpriteHench.spriteName = data.GetThumbnailID();

                        // 레벨 및 별 숫자 설정
                        SetLevel(data.Level, data.Level == data.MaxLevel);
                        SetStars((int)data.Rarity);

                        // 종족 설정
                        SetHenchType(data.Race);

                        // 즐겨찾기 설정
                        if (SpriteFavorite != null)
                        {
                            if (SpriteFavorite.gameObject.activeSelf == false)
                            {
                                SpriteFavorite.gameObject.SetActive(true);
                            }
                            SpriteFavorite.enabled = data.IsFavorite;
                        }
                    }
                }
                break;
        }
    }


    // 외부에서 슬롯 속성 설정 (Hench ID를 이용하는 경우)
    public void SetType(Type type, string henchID)
    {
        slotType = type;

        switch (type)
        {
            case Type.IsFilled:
                SpriteMaskForeground.enabled = false;
                ButtonHench.isEnabled = true;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;

                // Only an ID is known here, so level, stars and race are passed as -1 and INVALID:
                // the level shows ?, all stars hide and the race icon hides.
                henchUserData = null;
                HenchID = henchID;

                // 슬롯 이미지 설정
                SpriteHench.enabled = true;
                // The static GetThumbnailID derives the thumbnail from the ID alone, without a
                // HenchUserData instance.
                SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(henchID));
                SpriteHench.spriteName = HenchUserData.GetThumbnailID(henchID);

                // 레벨 및 별 숫자 설정
                SetLevel(-1);
                SetStars(-1);

                // 종족 설정
                SetHenchType(HenchData.HenchRace.INVALID);
                break;

            case Type.IsEmpty:
                henchUserData = null;
                HenchID = string.Empty;
                SpriteEmptyBackground.color = Color.white;

                SpriteMaskForeground.enabled = true;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = true;
                LabelNotice.text = "Empty";

                SetLevel(-1);
                SetStars(-1);
                SetHenchType(HenchData.HenchRace.INVALID);
                break;

            case Type.EraseSlot:
                henchUserData = null;
                HenchID = string.Empty;

                SpriteMaskForeground.enabled = true;
                ButtonHench.isEnabled = true;

                SpriteHench.enabled = false;

                LabelNotice.enabled = true;
                LabelNotice.text = LocalizeUILabel.Get("LABEL_STABLE_CLEAR", "UI_LABEL");   

                SetLevel(-1);
                SetStars(-1);
                SetHenchType(HenchData.HenchRace.INVALID);
                break;

            case Type.InParty:
                SpriteMaskForeground.enabled = true;
                SpriteMaskForeground.color = new Color(
                                                Color.gray.r,
                                                Color.gray.g,
                                                Color.gray.b,
                                                0.5f);
				// This case zeroes the highlight alpha without any data object, so it applies even
				// when only an ID is given.
				if (SpritHighlight != null)
					SpritHighlight.color = new Color(SpritHighlight.color.r, SpritHighlight.color.g, SpritHighlight.color.b, 0f);

				ButtonHench.isEnabled = false;
                
                henchUserData = null;
                HenchID = henchID;

                // 슬롯 이미지 설정
                SpriteHench.enabled = true;
                SpriteHench.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(henchID));
                SpriteHench.spriteName = HenchUserData.GetThumbnailID(henchID);

                LabelNotice.enabled = true;
                LabelNotice.text = "In Party";

                SetLevel(-1);
                SetStars(-1);
                SetHenchType(HenchData.HenchRace.INVALID);

                break;
            case Type.CannotEvolve:
                ButtonHench.isEnabled = false;
                return;

            case Type.Mystery:
                henchUserData = null;
                HenchID = string.Empty;

                SpriteMaskForeground.enabled = true;
                SpriteMaskForeground.spriteName = "img_question";

                SpriteEmptyBackground.enabled = false;
                ButtonHench.isEnabled = false;

                SpriteHench.enabled = false;

                LabelNotice.enabled = false;
                LabelNotice.text = string.Empty;
                LabelSlotText.enabled = false;
                SpriteHenchRace.enabled = false;

                SetStars(0);
                // Here Mystery also runs the race icon through SetHenchType, which enables and
                // then hides it. The level text stays hidden because LabelSlotText is disabled
                // directly.
                SetHenchType(HenchData.HenchRace.INVALID);
                break;
        }
    }


    // 레벨 설정 함수
    public void SetLevel(int levelNum, bool maxed = false)
    {
        // A non-positive level wins over maxed: -1 shows ?, 30 with maxed shows Max, and 12
        // without maxed shows 12.
        if (levelNum <= 0)
        {
            LabelSlotText.text = "?";
        }
        else if (maxed == true)
        {
            LabelSlotText.text = "Max";
            // Yellow and the shadow effect are set only here, and the other branches do not reset
            // them, so a label that once showed Max keeps that style for later levels.
            LabelSlotText.color = Color.yellow;
            LabelSlotText.effectStyle = UILabel.Effect.Shadow;
        }
        else
        {
            LabelSlotText.text = levelNum.ToString();
        }

        // The label is enabled in every branch, so a Mystery slot's hidden level text comes back
        // on the next SetLevel call.
        LabelSlotText.enabled = true;
    }


    // 별 숫자 설정 함수
    public void SetStars(int starNum)
    {
        // An unassigned or empty star array makes this a no-op.
        if (SpriteStar == null || SpriteStar.Length == 0)
        {
            return;
        }

        for (int i = 0; i < SpriteStar.Length; ++i)
        {
            // For 3 stars over five sprites, indices 0 to 2 show and 3 and 4 hide. A count of 0 or
            // -1 hides all, and a count above the length shows all.
            if (i >= starNum)
            {
                SpriteStar[i].enabled = false;
            }
            else
            {
                SpriteStar[i].enabled = true;
            }
        }
    }


    // 종족 설정 함수
    public void SetHenchType(HenchData.HenchRace race)
    {
        // The icon is enabled first, then hidden again when the race is INVALID or not mapped.
        SpriteHenchRace.enabled = true;

        // Each of the six mapped races selects its own icon by sprite name only, so the icon
        // sprites must live in the atlas the race sprite already uses.
        if (race == HenchData.HenchRace.DRAGON)
        {
            SpriteHenchRace.spriteName = "icon_hench_dragon";
        }
        else if (race == HenchData.HenchRace.DEVIL)
        {
            SpriteHenchRace.spriteName = "icon_hench_devil";
        }
        else if (race == HenchData.HenchRace.NATURE)
        {
            SpriteHenchRace.spriteName = "icon_hench_nature";
        }
        else if (race == HenchData.HenchRace.AQUA)
        {
            SpriteHenchRace.spriteName = "icon_hench_aqua";
        }
        else if (race == HenchData.HenchRace.ELEMENTAL)
        {
            SpriteHenchRace.spriteName = "icon_hench_elemental";
        }
        else if (race == HenchData.HenchRace.MACHINE)
        {
            SpriteHenchRace.spriteName = "icon_hench_machine";
        }
        else
        {
            SpriteHenchRace.enabled = false;
        }
    }

    /// <summary>
    /// Toggles only enabled. The zero alpha that the InParty cases set is left as it is.
    /// </summary>
    public void SetHenchHightLight(bool isOn)
    {
        if (isOn == true)
        {
            SpritHighlight.enabled = true;
        }
        else
        {
            SpritHighlight.enabled = false;
        }
    }
}
