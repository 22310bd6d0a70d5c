/// <summary>
/// Judgements, in the order of Score_DATA.My_Decision_Count: 0 is best, 4 is a miss.
/// </summary>
public enum Decision {
	Perfect,
	Great,
	Good,
	Bad,
	Miss
}
