/// <summary>
/// The axis a moving block travels along: X or Z.
/// </summary>
public enum MoveDirection
{
    X,
    Z
}
