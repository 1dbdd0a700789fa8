/*
 * Wraps UIWindow open and close so that overlapping calls are queued instead of interrupting each
 * other. Open is ignored when the window is already open and waits for a running close. Close is
 * ignored when the window is not open and waits for a running open. Each phase stays flagged until
 * the object's active state has changed and one more frame has ended.
 */
using UnityEngine;
using System.Collections;

public class UIOpenAndCloseStable : UIWindow {
    private UICompRegister myUIRegiter;
    private bool myIsThisOpening = false;
    private bool myIsThisClosing = false;

    private void Init() {
        if (myUIRegiter == null) {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
        }
    }

    public override void Open(bool waitForSetting = false) {
        Init();

        if (IsOpened) {
            return;
        }

        if (myIsThisClosing) {
            myUIRegiter.StartCoroutine(CloseThenOpen(waitForSetting));
            return;
        }

        myIsThisOpening = true;
        base.Open(waitForSetting);
        myUIRegiter.StartCoroutine(OpeningThis());
    }

    private IEnumerator OpeningThis() {
        // The open counts as done one frame after the object becomes active in the hierarchy.
        while (!gameObject.activeInHierarchy) {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        myIsThisOpening = false;

        yield return null;
    }

    private IEnumerator CloseThenOpen(bool waitForSetting = false) {
        while (myIsThisClosing) {
            yield return new WaitForEndOfFrame();
        }
        Open(waitForSetting);

        yield return null;
    }

    public override void Close() {
        Init();

        if (!IsOpened) {
            return;
        }

        if (myIsThisOpening) {
            myUIRegiter.StartCoroutine(OpenThenClose());
            return;
        }

        myIsThisClosing = true;
        base.Close();
        myUIRegiter.StartCoroutine(ClosingThis());
    }

    private IEnumerator ClosingThis() {
        // Waits until the object is inactive in the hierarchy, then one more frame, before
        // clearing the closing flag.
        while (gameObject.activeInHierarchy) {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        myIsThisClosing = false;

        yield return null;
    }

    private IEnumerator OpenThenClose() {
        while (myIsThisOpening) {
            yield return new WaitForEndOfFrame();
        }
        Close();

        yield return null;
    }
}
