// The host's part: plays the engine for the game's code. It builds each scene in code as Unity would load it,
// starts the game-server stand-in, steps frames and takes typed commands (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	public const float FRAME_TIME = 1f / 30f;

	public static int Main(string[] args)
	{
		string script = null;
		bool newSave = false;
		for(int i = 0; i < args.Length; i++)
		{
			if(args[i] == "--new") newSave = true;
			else if(args[i] == "--save" && i + 1 < args.Length) Host.SaveFolder = args[++i];
			else script = args[i];
		}
		Host.Start(newSave);
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while((line = input.ReadLine()) != null)
		{
			if(!Host.Command(line, Console.Out)) break;
		}
		Host.Stop();
		return 0;
	}
}
