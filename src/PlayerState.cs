/// <summary>
/// Lists three player states as explicit integers 0 to 2.
/// </summary>
public enum PlayerState {
    normal = 0,
    stunned = 1,
    flying = 2,
}
