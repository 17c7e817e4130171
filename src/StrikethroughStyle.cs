/*
 * Strikethrough geometry: height, overdraw past each side and line width, used for goals or menu
 * underlines.
 */
using System;

[Serializable]
public struct StrikethroughStyle
{
    public float height;
    public float overDrawLeft;
    public float overDrawRight;

    public float lineWidth;
}

public enum StrikethroughUseCase
{
    Goal,
    MenuUnderline
}
