// Stand-in for the ShareBunch Android share plug-in: prints the text instead of opening the share sheet.
using System;

public class ShareBunch
{
	static ShareBunch instance;

	public static ShareBunch GetInstance()
	{
		if (instance == null) instance = new ShareBunch();
		return instance;
	}

	public void ShareText(string text)
	{
		Console.WriteLine("[share] " + text);
	}
}
