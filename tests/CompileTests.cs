/*
 * Tests code generation: the initialiser written for each global type, statement checks against
 * the declared names, compiling the stages into the AI DLL and running it, and reporting compiler
 * errors. The constructor gives the AI one Int16 sensor, Sonar, and one Int16 action, Wheel, so
 * conditions and actions can use both names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CBase.CSBase;
using CSR;
using Xunit;

namespace Tests
{
	public class CompileTests
	{
		public CompileTests()
		{
			CS.Core.System.Init( "Platform", "User", 7 );
			AI_Manager.NewAI();
			ParameterDesp sonar = new ParameterDesp();
			sonar.Name = "Sonar";
			sonar.VarType = VariableType.Int16;
			ParameterDesp wheel = new ParameterDesp();
			wheel.Name = "Wheel";
			wheel.VarType = VariableType.Int16;
			AI_Manager.Init_CSR( new List<ParameterDesp>{ sonar }, new List<ParameterDesp>{ wheel } );
		}

		[Fact]
		public void GetInitialValueStringGivesTheInitialiserOfEachType()
		{
			// An empty Int16 gives 0, and Bool is lowercased (True becomes true). Float gets an f
			// suffix. An array takes its length in brackets and lists its values in braces only
			// when some are given.
			Assert.Equal( "0", AI_Manager.GetInitialValueString( "", (int)VariableType.Int16, 0 ) );
			Assert.Equal( "true", AI_Manager.GetInitialValueString( "True", (int)VariableType.Bool, 0 ) );
			Assert.Equal( "1.5f", AI_Manager.GetInitialValueString( "1.5", (int)VariableType.Float, 0 ) );
			Assert.Equal( "\"hi\"", AI_Manager.GetInitialValueString( "hi", (int)VariableType.String, 0 ) );
			Assert.Equal( "new byte[2]", AI_Manager.GetInitialValueString( "", (int)VariableType.ByteArray, 2 ) );
			Assert.Equal( "new short[2] { 1, 2 }", AI_Manager.GetInitialValueString( "1, 2", (int)VariableType.Int16Array, 2 ) );
		}

		[Fact]
		public void CheckStatementCompilesAgainstTheGlobalsAndSensors()
		{
			string error_info = string.Empty;
			// bGameEnd and Duration are not declared in this class, so this passes only if they
			// are among a new AI's default globals.
			Assert.True( AI_Manager.CheckStatement( "Sonar > 10 && !bGameEnd", "Wheel = Duration;", ref error_info ) );
			Assert.False( AI_Manager.CheckStatement( "Unknown > 1", "Wheel = 1;", ref error_info ) );
			Assert.Contains( "Unknown", error_info );
		}

		[Fact]
		public void SaveAICompilesTheStagesIntoTheAIsDll()
		{
			// Stage 0 gets its node straight into its list, while stage 1, the selected stage, is
			// refilled from the tree that SaveAI is given.
			SM_Node node = new SM_Node();
			node.Level = 1;
			node.Condition = "true";
			node.Action = "Wheel = 5;";
			AI_Manager.SetCurrentGame( 0 );
			AI_Manager.AI.Nodes.Add( node );
			AI_Manager.SetCurrentGame( 1 );
			TreeNode tree = new TreeNode();
			// The inner node sits at level 2 inside stage 1's if. Sonar is a static field left at
			// 0, so both bodies run.
			tree.Nodes.Add( "stage 1" ).Tag = new SM_Node { Condition = "Sonar == 0", Action = "Wheel = 7;" };
			tree.Nodes[ 0 ].Nodes.Add( "inner" ).Tag = new SM_Node { Condition = "true", Action = "Duration = 3;" };

			string dll = AI_Manager.GetAIFileName( false );
			string cfile = Path.ChangeExtension( dll, ".cs" );
			// Deleting the DLL first makes the load below prove that SaveAI wrote a new one.
			File.Delete( dll );
			Assert.True( AI_Manager.SaveAI( cfile, dll, tree, "R7" ) );
			Type ai = Assembly.LoadFrom( dll ).GetType( "AI" );
			Assert.Equal( "R7", ai.GetField( "RobotID" ).GetValue( null ) );
			// CurGame is a short that selects the stage in the generated Main's switch. A value of
			// 1 runs Game1, whose nested ifs set Wheel to 7 and Duration to 3.
			ai.GetField( "CurGame" ).SetValue( null, (short)1 );
			ai.GetMethod( "Main" ).Invoke( null, null );
			Assert.Equal( (short)7, ai.GetField( "Wheel" ).GetValue( null ) );
			Assert.Equal( (short)3, ai.GetField( "Duration" ).GetValue( null ) );
		}

		[Fact]
		public void CompileAIReportsErrorsAndAMissingFile()
		{
			string cfile = Path.GetTempFileName();
			// Broken source must fail with the compiler's error text; a missing source file fails
			// with a message that names its path.
			File.WriteAllText( cfile, "public class AI { int x = ; }" );
			string error_info = string.Empty;
			Assert.False( AI_Manager.CompileAI( cfile, cfile + ".dll", ref error_info ) );
			Assert.Contains( "error", error_info );
			Assert.False( AI_Manager.CompileAI( cfile + ".missing", cfile + ".dll", ref error_info ) );
			Assert.Contains( ".missing", error_info );
		}
	}
}
