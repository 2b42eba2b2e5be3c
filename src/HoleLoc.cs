/// <summary>
/// Four side positions, Top, Left, Right and Bottom; Top is the default value.
/// </summary>
enum HoleLoc {Top, Left, Right, Bottom};
