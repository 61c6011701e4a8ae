/*
 * Wraps a level number in a struct that converts implicitly to and from int, parses the digits out
 * of a level name and prints back as LEVEL followed by the number.
 */
using System.Text.RegularExpressions;

public struct LevelNumber
{
	public const int LEVEL1 = 1;
	public const int LEVEL2 = 2;
	public const int LEVEL5 = 5;
	public const int LEVEL6 = 6;
	public const int LEVEL7 = 7;
	public const int LEVEL8 = 8;
	public const int LEVEL12 = 12;
	public const int LEVEL14 = 14;
	public const int LEVEL30 = 30;
	public const int LEVEL52 = 52;
	public const int LEVEL104 = 104;
	public const int LEVEL120 = 120;

	public LevelNumber(int value) {
		this.value = value;
	}
	public int value;
	static public implicit operator int (LevelNumber levelNumber) { return levelNumber.value; }
	static public implicit operator LevelNumber (int value) { return new LevelNumber (value); }

	// "LEVEL12" or "12"
	static public LevelNumber parse (string text) {
		// Takes the first run of digits, so "LEVEL12" and "12" both give 12, and "L3X4" gives 3;
		// text with no digits makes int.Parse throw.
		return new LevelNumber (int.Parse (Regex.Match (text, "\\d+").Value));
	}

	// the name of the level's data file
	public override string ToString () {
		return "LEVEL" + value;
	}
}
