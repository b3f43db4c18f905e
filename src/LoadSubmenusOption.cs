/// <summary>
/// Three options, numbered 0 to 2: hierarchy, findType and manual.
/// </summary>
public enum LoadSubmenusOption {
    hierarchy = 0,
    findType = 1,
    manual = 2,
}
