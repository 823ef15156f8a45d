/// <summary>
/// The mouse buttons, numbered as Unity's Input numbers them.
/// </summary>
public enum MouseClick
{
    Left = 0
}
