/*
 * Forwards each BaseTool click to the listeners of onClick.
 */
using UnityEngine.Events;

public class ToolIconButton : BaseTool
{
    public UnityEvent onClick = new UnityEvent();

    protected override void OnClick()
    {
        onClick.Invoke();
    }
}
