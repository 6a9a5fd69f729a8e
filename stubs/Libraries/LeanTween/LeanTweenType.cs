// Stands in for LeanTween's easing types: the ones the game names, and linear (the default).
public enum LeanTweenType
{
    linear,
    easeInOutSine,
    easeOutQuart,
    easeOutElastic
}

/// <summary>Stands in for LeanTween's GUI rectangle, which the game names only as a type.</summary>
public class LTRect
{
}
