/// <summary>
/// Six values, one down and one up for each of A, B and C.
/// </summary>
public enum Location {
	A_down,
	A_up,
	B_down,
	B_up,
	C_down,
	C_up
};
