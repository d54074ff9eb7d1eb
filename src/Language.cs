/// <summary>
/// Names eleven languages, English first, so default(Language) is English.
/// </summary>
public enum Language {
	English,
	Chinese,
	Russian,
	French,
	German,
	Italian,
	Korean,
	Spanish,
	Portuguese,
	Thai,
	Vietnamese
}
