// Runs the start: a Session on the data folder given first, fed commands from standard input.
using System;
using System.IO;

public class Program {
	public static void Main (string[] args) {
		Directory.CreateDirectory(args[0]);
		Session session = new Session(Path.GetFullPath(args[0]));
		string line;
		while ((line = Console.In.ReadLine()) != null) {
			Console.Out.Write(session.Command(line));
			Console.Out.Flush();
			if (line.Trim() == "quit") return;
		}
		session.Quit();
	}
}
