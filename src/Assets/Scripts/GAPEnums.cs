/// <summary>
/// Declares named choices for link kinds, path end kinds, roll tests, trade tests and section visit
/// states, as five enumerations.
/// </summary>
public enum BBLinkType {
	ARROW,
	BLOCK,
	SKILL,
	COMBAT,
	TRADE,
	ROLL,
	STAT,
	RIDDLE,
	ITEM
}

public enum GAPEndType {
	NORMAL,
	DEADEND,
	LOOP,
	BLOCKED,
	BADROLL
}

public enum GAPRollTest {
	AllRolls,
	HighestRoll,
	AverageRoll,
	LowestRoll,
	HighAndLow,
	None
}

public enum GAPTradeTest {
	BuyEveryCombo,
	BuyAllOnce,
	BuyEachOnce,
	BuyAllOrNothing,
	BuyNothing
}

public enum SectionState {
	UNVISITED,
	VISITED,
	DONE,
	ISLAND,
	PADDING
}
