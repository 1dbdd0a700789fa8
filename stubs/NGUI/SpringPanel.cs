// Stand-in for NGUI's SpringPanel, written from the game's calls: moves its panel's content toward
// target a little each frame and switches itself off when there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;

    // Share of the remaining distance covered per second.
    public float strength = 10f;

    void Update()
    {
        Vector3 before = transform.localPosition;
        float t = Mathf.Clamp01(strength * Time.deltaTime);
        Vector3 after = before + (target - before) * t;
        if ((target - after).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector3 moved = after - before;
            panel.clipOffset = panel.clipOffset - new Vector2(moved.x, moved.y);
        }
    }
}
