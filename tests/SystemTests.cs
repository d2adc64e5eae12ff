/*
 * Tests the platform setup and the stage bookkeeping: Init with its ini file and folders, robot
 * roots, calling a method by name, native generation, adopting a motherboard interface, selecting
 * and naming stages, and the defaults and reserved words of a new AI. The assembly attribute turns
 * off parallel runs, because every test works on the same static state.
 */
using System.Collections.Generic;
using System.IO;
using CBase.CSBase;
using CSR;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Tests
{
	/// <summary>
	/// AI_Manager is static: every test starts from a fresh System.Init and a new AI.
	/// </summary>
	public class SystemTests
	{
		public SystemTests()
		{
			CS.Core.System.Init( "Platform", "User", 7 );
			AI_Manager.NewAI();
		}

		[Fact]
		public void InitWritesIniAndCreatesTheUsersFolders()
		{
			// The result splits on commas into the ini file's path and True or False, so a refused
			// Init gives ",False".
			string[] result = CS.Core.System.Init( "Platform", "Ann", 42 ).Split( ',' );
			Assert.Equal( "True", result[ 1 ] );
			Assert.Equal( new[]{ "User=Ann", "ID=42" }, File.ReadAllLines( result[ 0 ] ) );
			string help = CS.Core.System.GetCSFolder( (int)CoSpaceFolder.Help );
			Assert.True( Directory.Exists( help ) );
			// Folders lie at platform folder/user/folder name, so Help is .../Platform/Ann/Help.
			Assert.Equal( Path.Combine( Path.GetDirectoryName( result[ 0 ] ), "Ann", "Help" ), help );
			// InitUser alone switches the user, so only the user part of the AI folder's path
			// changes.
			CS.Core.System.InitUser( "Bob" );
			Assert.True( Directory.Exists( CS.Core.System.GetCSFolder( 0 ).Replace( "Ann", "Bob" ) ) );
			Assert.Equal( "C:\\", CS.Core.System.GetCSFolder( 22 ) );
			Assert.Equal( ",False", CS.Core.System.Init( "Platform", "", 1 ) );
		}

		[Fact]
		public void InitRobotKeepsTheRobotsFoldersUnderTheGivenRoot()
		{
			string web = Path.Combine( Path.GetTempPath(), "web" );
			// The robot id takes the user's place under the given root, so the AI folder is
			// web/R1/AI.
			Assert.Equal( Path.Combine( web, "R1" ), CS.Core.System.InitRobot( web, "R1" ) );
			Assert.Equal( Path.Combine( web, "R1", "AI" ), CS.Core.System.GetCSFolder( 0 ) );
			Assert.True( Directory.Exists( Path.Combine( web, "R1", "AI" ) ) );
			// An empty root is refused with an empty string.
			Assert.Equal( string.Empty, CS.Core.System.InitRobot( "", "R1" ) );
		}

		[Fact]
		public void IVCallInvokesAMethodByName()
		{
			string dll = typeof( AI_Manager ).Assembly.Location;
			// The one-parameter method receives the string argument. Its bool comes back as the
			// text False, since Main is a reserved word, and an unknown method gives empty.
			Assert.Equal( "False", CS.Core.System.IVCall( dll, "CSR.AI_Manager", "IsUniqueWord", "Main" ) );
			Assert.Equal( string.Empty, CS.Core.System.IVCall( dll, "CSR.AI_Manager", "NoSuchMethod", "" ) );

			// A million calls kept every block (about 32 MB) before each call freed the one before.
			long before = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
			// A million calls with empty arguments must add less than 16 MB to the working set.
			for( int i = 0; i < 1000000; i++ )
				CS.Core.System.IVCall( "", "", "", "" );
			Assert.True( System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 - before < 16000000 );
		}

		[Fact]
		public void GenerateCallsTheNativeCompiler()
		{
			string source = Path.GetTempFileName();
			// The temp file exists, so generation succeeds; a missing source makes it fail.
			Assert.True( CS.Core.System.Generate( source, "", "c", "cpp" ) );
			Assert.False( CS.Core.System.Generate( source + ".missing", "", "c", "cpp" ) );
		}

		[Fact]
		public void UpdateMBIClonesTheLutsAndKeepsOnlyNamedPins()
		{
			ParameterDesp sensor = new ParameterDesp();
			sensor.Name = "Sonar";
			// Init_CSR keeps the passed ParameterDesp objects themselves rather than copies.
			AI_Manager.Init_CSR( new List<ParameterDesp>{ sensor }, new List<ParameterDesp>() );
			Assert.Same( sensor, AI_Manager.Sensors[ 0 ] );

			MotherBoard_Interface mbi = new MotherBoard_Interface();
			// The same three entries go into both LUTs: a name with a space, an empty name and a
			// null name.
			foreach( string name in new[]{ "A B", "", null } )
			{
				ParameterDesp pd = new ParameterDesp();
				pd.Name = name;
				mbi.InputPin_LUT.Add( pd );
				mbi.OutputPin_LUT.Add( pd );
			}
			AI_Manager.AI.States.Add( new SM_State() );
			// The LUT entries are cloned, and only the named pin becomes a pin, with its space
			// removed ("A B" becomes "AB"). The clones and the caller's objects keep "A B", and
			// the AI's states are emptied.
			AI_Manager.UpdateMBI( mbi );
			MotherBoard_Interface now = AI_Manager.AI.MB_Interface;
			Assert.Equal( 3, now.InputPin_LUT.Count );
			Assert.NotSame( mbi.InputPin_LUT[ 0 ], now.InputPin_LUT[ 0 ] );
			Assert.Equal( "AB", now.OutputPins[ 0 ].Name );
			Assert.Equal( "A B", now.InputPin_LUT[ 0 ].Name );
			Assert.Equal( "A B", mbi.InputPin_LUT[ 0 ].Name );
			Assert.Single( now.InputPins );
			Assert.Single( now.OutputPins );
			Assert.Empty( AI_Manager.AI.States );
		}

		[Fact]
		public void StagesAreSelectedAndNamed()
		{
			// Stage 9 is out of range, so stage 2 stays selected and Nodes and Game still point at
			// Nodes2 and Game2.
			AI_Manager.SetCurrentGame( 2 );
			AI_Manager.AI.Nodes.Add( new SM_Node() );
			AI_Manager.SetCurrentGame( 9 );
			Assert.Same( AI_Manager.AI.Nodes2, AI_Manager.AI.Nodes );
			Assert.Single( AI_Manager.AI.Nodes2 );
			Assert.Same( AI_Manager.AI.Game2, AI_Manager.AI.Game );

			// Naming stage 9 has no effect and its name reads as empty; GetAllGameNames lists
			// stages 0 to 8.
			AI_Manager.SetCurrentGameName( 8, "Last" );
			AI_Manager.SetCurrentGameName( 9, "None" );
			Assert.Equal( "Last", AI_Manager.GetGameName( 8 ) );
			Assert.Equal( string.Empty, AI_Manager.GetGameName( 9 ) );
			Assert.Equal( 9, AI_Manager.GetAllGameNames().Count );
			Assert.Equal( "Last", AI_Manager.GetAllGameNames()[ 8 ] );
		}

		[Fact]
		public void NewAIGivesTheDefaultGlobalsAndNamesAreChecked()
		{
			// A new AI has ten default globals, and CurAction starts at -1.
			Assert.Equal( 10, AI_Manager.AI.GVariables.Count );
			Assert.Equal( "-1", AI_Manager.AI.GVariables.Find( v => v.Name == "CurAction" ).InitialValue );
			// C# keywords, global names and the name Main are all refused as new names.
			Assert.False( AI_Manager.IsUniqueWord( "while" ) );
			Assert.False( AI_Manager.IsUniqueWord( "CurGame" ) );
			Assert.False( AI_Manager.IsUniqueWord( "Main" ) );
			Assert.True( AI_Manager.IsUniqueWord( "Speed" ) );

			SM_State state = new SM_State();
			state.Name = "Seek";
			AI_Manager.AI.States.Add( state );
			// FindState returns the stored state itself. An unknown name gives a state with an
			// empty name that is not added to States.
			Assert.Same( state, AI_Manager.FindState( "Seek" ) );
			Assert.Equal( string.Empty, AI_Manager.FindState( "Flee" ).Name );
			Assert.DoesNotContain( AI_Manager.FindState( "Flee" ), AI_Manager.AI.States );
		}
	}
}
