/*
 * Shifts a button's label right and down while it is pressed, and restores it on release or when
 * the pointer leaves. If the pointer comes back while the button is still held, the shift is
 * applied again; all positions are measured from the one saved in Start.
 */
using UnityEngine;

public class ButtonText : MonoBehaviour
{
    [Tooltip("Change text location when button is pressed")]
    public int offsetX;

    [Tooltip("Change text location when button is pressed")]
    public int offsetY;

    private RectTransform textRect;

    private Vector3 pos;

    private bool exited;
    private bool down;

    private void Start()
    {
        textRect = gameObject.GetComponent<RectTransform>();

        pos = textRect.localPosition;
    }

    public void Down()
    {
        // offsetY is subtracted, so a positive value moves the label down.
        textRect.localPosition = new Vector3(pos.x + offsetX, pos.y - offsetY, pos.z);

        down = true;
    }

    public void Up()
    {
        textRect.localPosition = pos;

        exited = false;
        down = false;
    }

    public void Exit()
    {
        textRect.localPosition = pos;

        exited = true;
    }

    public void Enter() 
    {
        // Re-applies the shift only if the pointer left during the current press; Up clears both
        // flags.
        if (exited && down)
        {
            textRect.localPosition = new Vector3(pos.x + offsetX, pos.y - offsetY, pos.z);
        }
    }
}
