/// <summary>
/// Alignment positions; Up is zero and None is three, the last value.
/// </summary>
public enum OverdriveAlligntment
{
    Up,
    Center,
    Down,
    None,
}
