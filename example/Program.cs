// Starts MainActivity in the Android stand-in, the way Android would, and lets a person play by typed
// commands, one a line, from standard input or from a file given as argument.
using System;
using System.IO;
using StandIn;

class Program
{
	static int Main(string[] args)
	{
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--screen" && i + 1 < args.Length)
			{
				var wh = args[++i].Split('x');
				Screen.Width = int.Parse(wh[0]);
				Screen.Height = int.Parse(wh[1]);
			}
			else
				input = File.OpenText(args[i]);
		}
		Host.Start<fenmevan.MainActivity>();
		string line;
		while (!Host.Finished && (line = input.ReadLine()) != null)
		{
			var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			try
			{
				switch (w[0])
				{
					case "dump": Console.WriteLine(Host.Dump()); break;
					case "tap": Host.Tap(float.Parse(w[1]), float.Parse(w[2])); break;
					case "longtap": Host.LongTap(float.Parse(w[1]), float.Parse(w[2])); break;
					case "drag": Host.Drag(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
					case "back": Host.Back(); break;
					case "pause": Host.Pause(); break;
					case "resume": Host.Resume(); break;
					case "wait": Host.Wait(double.Parse(w[1])); break;
					case "quit": Host.Quit(); break;
					default: Console.WriteLine("commands: dump, tap X Y, longtap X Y, drag X1 Y1 X2 Y2, back, pause, resume, wait N, quit"); break;
				}
			}
			catch (IndexOutOfRangeException)
			{
				Console.WriteLine("missing numbers after " + w[0]);
			}
			catch (FormatException)
			{
				Console.WriteLine("numbers expected after " + w[0]);
			}
		}
		if (!Host.Finished)
			Host.Quit();
		return 0;
	}
}
