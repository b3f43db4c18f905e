/// <summary>
/// Lists three cannon states as explicit integers 0 to 2, starting with avaliable.
/// </summary>
public enum CannonState {
    avaliable = 0,
    inuse = 1,
    inCooldown = 2,
}
