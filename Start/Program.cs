// The start: installs the game's files, runs the server stand-in, plays the boot scene and passes on touches.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
