using System;

/// <summary>
/// The options of the process's command line, written "-name [value]" (e.g. "-track 2003 -training -logdir logs").
/// </summary>
public static class LORVOLIACommandLine
{
	static string[] args;

	/// <summary>
	/// The arguments read, without the program name; by default those of the process.
	/// </summary>
	public static string[] Args {
		get {
			if (args == null) {
				string[] all = Environment.GetCommandLineArgs();
				args = new string[Math.Max(0, all.Length - 1)];
				Array.Copy(all, 1, args, 0, args.Length);
			}
			return args;
		}
		set { args = value; }
	}

	public static bool IsOption(string name)
	{
		return Array.IndexOf(Args, "-" + name) >= 0;
	}

	/// <summary>
	/// The value written after the option; null when the option or its value is absent.
	/// </summary>
	public static string GetOption(string name)
	{
		int i = Array.IndexOf(Args, "-" + name);
		if (i < 0 || i + 1 >= Args.Length || Args[i + 1].StartsWith("-"))
			return null;
		return Args[i + 1];
	}

	public static string GetOption(string name, string defaultValue)
	{
		string value = GetOption(name);
		return value ?? defaultValue;
	}
}
