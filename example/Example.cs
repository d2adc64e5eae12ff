/*
 * Runs the AI toolchain once from the command line, with Platform, Player and 1 as the default
 * platform, user and id. It sets up a new AI with one sensor and two actions, and names stage 0.
 * It builds a two-branch tree whose SM_Node tags hold conditions and actions. It then checks
 * statements, saves the design XML, writes and compiles the AI, calls its Main and generates
 * native files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CBase.CSBase;
using CSR;

/// <summary>
/// Plays the caller's part, the editor or game host: arguments are platform, user and id.
/// </summary>
class Example
{
	/// <summary>
	/// Every pin is Int16, so the conditions below can compare Sonar with integer literals and
	/// assign integers to the wheels.
	/// </summary>
	static List<ParameterDesp> Pins( params string[] names )
	{
		List<ParameterDesp> pins = new List<ParameterDesp>();
		foreach( string name in names )
			pins.Add( new ParameterDesp { Name = name, VarType = VariableType.Int16 } );
		return pins;
	}

	static void Main( string[] args )
	{
		// int.Parse throws on a non-numeric third argument; the id is also used to build the robot
		// id "R" + id passed to SaveAI.
		int id = args.Length > 2 ? int.Parse( args[ 2 ] ) : 1;
		Console.WriteLine( "Init: " + CS.Core.System.Init( args.Length > 0 ? args[ 0 ] : "Platform", args.Length > 1 ? args[ 1 ] : "Player", id ) );
		Console.WriteLine( "AI folder: " + CS.Core.System.GetCSFolder( (int)CoSpaceFolder.AI ) );
		AI_Manager.NewAI();
		Console.WriteLine( "NewAI: " + AI_Manager.AI.GVariables.Count + " globals" );
		AI_Manager.Init_CSR( Pins( "Sonar" ), Pins( "WheelLeft", "WheelRight" ) );
		AI_Manager.SetCurrentGameName( 0, "Seek" );
		Console.WriteLine( "Stage 0: " + AI_Manager.GetGameName( 0 ) );

		TreeNode tree = new TreeNode();
		tree.Nodes.Add( "Near" ).Tag = new SM_Node { Condition = "Sonar < 20", Action = "WheelLeft = -50; WheelRight = 50;" };
		tree.Nodes.Add( "Far" ).Tag = new SM_Node { Condition = "Sonar >= 20", Action = "WheelLeft = 50; WheelRight = 50;" };

		string error_info = string.Empty;
		Console.WriteLine( "CheckStatement good: " + AI_Manager.CheckStatement( "Sonar < 20", "WheelLeft = -50;", ref error_info ) );
		// Sonr is not a declared name, so this check fails and error_info holds the compiler's
		// messages.
		Console.WriteLine( "CheckStatement bad: " + AI_Manager.CheckStatement( "Sonr < 20", "WheelLeft = -50;", ref error_info ) + " " + error_info.Trim() );

		bool saved;
		// SaveAIGUI with an out flag saves nothing and returns an empty path while ProjectName is
		// empty, so ProjectName is set first.
		AI_Manager.AI.ProjectName = "Seek";
		string xml = AI_Manager.SaveAIGUI( tree, out saved );
		Console.WriteLine( "SaveAIGUI: " + xml + " " + saved + ", IsOldVersion: " + AI_Manager.IsOldVersion( xml ) );

		string dll = AI_Manager.GetAIFileName( false );
		// The source sits beside the DLL, for example .../AI/AI.dll and .../AI/AI.cs.
		string cfile = Path.ChangeExtension( dll, ".cs" );
		Console.WriteLine( "SaveAI: " + dll + " " + AI_Manager.SaveAI( cfile, dll, tree, "R" + id ) );
		Console.WriteLine( "IVCall AI.Main: \"" + CS.Core.System.IVCall( dll, "AI", "Main", "" ) + "\" (void)" );
		Console.WriteLine( "Generate: " + CS.Core.System.Generate( cfile, "", "AI.c", "AI.cpp" ) );
	}
}
