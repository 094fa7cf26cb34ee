using System.Collections.Generic;

public class Localization {

	private static Dictionary<string, string> texts = new Dictionary<string, string>(){
		{"win", "Level complete!"},
		{"lose", "You died!"}
	};

	public static string getText(string key){
		return texts[key];
	}
}
