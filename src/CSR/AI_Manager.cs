/*
 * Holds the state-machine AI model being edited and a static front end for it. SM_AI stores the
 * project's global variables, motherboard pin interface, the fixed Main and OnTimer functions,
 * named states, nine node lists paired with nine game functions, and a reserved-word list.
 * AI_Manager owns one SM_AI and one unmanaged AI_Fun block, both made in its static constructor.
 * Init, which System.Init calls with each new CSRSystem block, must come first: it hands AI_Fun
 * that pointer, fills the reserved words and points Nodes at slot 0. SetCurrentGame then picks
 * which slot Nodes and Game alias, and most other methods forward to AI_Fun.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CBase.CSBase;
using CSR;

namespace CSR
{
	/// <summary>
	/// XmlSerializer writes only public members, so the two private parameter lists and the static
	/// tree_max_depth are left out of saved files.
	/// </summary>
	[Serializable()]
	public class SM_AI
	{		
		private List<ParameterDesp> Sensors;
		private List<ParameterDesp> Actions;

		public int MotherBoardType;
		public int MotorConfigType;
		
		
		/// <summary>
		/// These XML names are the stored format, so changing any of them, including "Varibles",
		/// stops older files from loading into these fields.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Varibles")]
		[System.Xml.Serialization.XmlArrayItem( "GVar", typeof( VariableDesp ) )]
		public List<VariableDesp> GVariables;
		public MotherBoard_Interface MB_Interface;

		public FunctionDesp MainFunc;
		public FunctionDesp OnTimerFunc;
		/// <summary>
		/// Static, so one value is shared by all SM_AI objects, and every constructor resets it to
		/// 3.
		/// </summary>
		public static int tree_max_depth;
		public string TeamName;

		/// <summary>
		/// FindState searches this list by Name.
		/// </summary>
		[System.Xml.Serialization.XmlArray("SM States")]
		[System.Xml.Serialization.XmlArrayItem( "State", typeof( SM_State ) ) ]
		public List<SM_State> States;
		
		/// <summary>
		/// Nodes and Game are not separate slots; they alias one of the nine pairs below, chosen by
		/// Init or SetCurrentGame. After construction both are null.
		/// </summary>
		[System.Xml.Serialization.XmlArray("SM Nodes")]
		[System.Xml.Serialization.XmlArrayItem( "Node", typeof( SM_Node ) )]
		public List<SM_Node> Nodes;

		
		/// <summary>
		/// Serialization writes the aliased list again under "SM Nodes", and reading it back gives
		/// a separate list, so SetCurrentGame is needed to restore the alias.
		/// </summary>
		public FunctionDesp Game;
		[System.Xml.Serialization.XmlArray("SM Nodes0")]
		[System.Xml.Serialization.XmlArrayItem( "Node0", typeof( SM_Node ) )]
		public List<SM_Node> Nodes0;
		public FunctionDesp Game0;
		
		[System.Xml.Serialization.XmlArray("SM Nodes1")]
		[System.Xml.Serialization.XmlArrayItem( "Node1", typeof( SM_Node ) )]
		public List<SM_Node> Nodes1;
		public FunctionDesp Game1;
		
		[System.Xml.Serialization.XmlArray("SM Nodes2")]
		[System.Xml.Serialization.XmlArrayItem( "Node2", typeof( SM_Node ) )]
		public List<SM_Node> Nodes2;
		public FunctionDesp Game2;
		
		
		[System.Xml.Serialization.XmlArray("SM Nodes3")]
		[System.Xml.Serialization.XmlArrayItem( "Node3", typeof( SM_Node ) )]
		public List<SM_Node> Nodes3;
		public FunctionDesp Game3;
		
		
		[System.Xml.Serialization.XmlArray("SM Nodes4")]
		[System.Xml.Serialization.XmlArrayItem( "Node4", typeof( SM_Node ) )]
		public List<SM_Node> Nodes4;
		public FunctionDesp Game4;
		
		[System.Xml.Serialization.XmlArray("SM Nodes5")]
		[System.Xml.Serialization.XmlArrayItem( "Node5", typeof( SM_Node ) )]
		public List<SM_Node> Nodes5;
		public FunctionDesp Game5;

		[System.Xml.Serialization.XmlArray("SM Nodes6")]
		[System.Xml.Serialization.XmlArrayItem( "Node6", typeof( SM_Node ) )]
		public List<SM_Node> Nodes6;
		public FunctionDesp Game6;

		[System.Xml.Serialization.XmlArray("SM Nodes7")]
		[System.Xml.Serialization.XmlArrayItem( "Node7", typeof( SM_Node ) )]
		public List<SM_Node> Nodes7;
		public FunctionDesp Game7;

		[System.Xml.Serialization.XmlArray("SM Nodes8")]
		[System.Xml.Serialization.XmlArrayItem( "Node8", typeof( SM_Node ) )]
		public List<SM_Node> Nodes8;
		public FunctionDesp Game8;
		
		public string ProjectName;
		
		public string ProjectFolder;

		public string RobotID;

		public string AdvFunction; // advanced function used in this AI

		public int IRD_Threshold1; // average of low sensor reading  on grey floor
		public int IRD_Threshold2; // average of high sensor reading on grey floor
		
		/// <summary>
		/// Filled by Init with names that IsUniqueWord rejects as variable names.
		/// </summary>
		[System.Xml.Serialization.XmlArray("DefinedWords")]
		[System.Xml.Serialization.XmlArrayItem( "Word", typeof( System.String ) )]
		public List<string> DefinedWords;

		/// <summary>
		/// Each of the nine slots gets an empty list and a FunctionDesp, so GetAllGameNames and
		/// SetCurrentGameName never meet a null slot; only Nodes and Game start null.
		/// </summary>
		public SM_AI( )
		{
			MotherBoardType = 0;
			MotorConfigType = 0;
			GVariables = new List<VariableDesp>( );
			MB_Interface = new MotherBoard_Interface();
			MainFunc = new FunctionDesp();
			OnTimerFunc = new FunctionDesp();
			tree_max_depth = 3;
			States = new List<SM_State>();
			Nodes = null;
			Game = null;
			
			Nodes0 = new List<SM_Node>();
			Game0 = new FunctionDesp();
			
			Nodes1 = new List<SM_Node>();
			Game1 = new FunctionDesp();
			
			Nodes2 = new List<SM_Node>();
			Game2 = new FunctionDesp();
			
			Nodes3 = new List<SM_Node>();
			Game3 = new FunctionDesp();
			
			Nodes4 = new List<SM_Node>();
			Game4 = new FunctionDesp();
			
			Nodes5 = new List<SM_Node>();
			Game5 = new FunctionDesp();
			
			Nodes6 = new List<SM_Node>();
			Game6 = new FunctionDesp();
			
			Nodes7 = new List<SM_Node>();
			Game7 = new FunctionDesp();
			
			Nodes8 = new List<SM_Node>();
			Game8 = new FunctionDesp();
			
			ProjectName = String.Empty;
			ProjectFolder = String.Empty;
			RobotID = "02";
			
			DefinedWords = new List<string>();
		}
		
		/// <summary>
		/// Prepares a new model: loads the reserved words, names the two fixed functions and
		/// selects node slot 0.
		/// </summary>
		public void Init()
		{
			// The first eight entries are names for robot and object data; the rest are C#
			// keywords.
			String[] key_words = new String[]{"MySMS",
				"OtherRob_SMS","OtherRob_PositionX","OtherRob_PositionY",
				"ObjState","ObjPositionX","ObjPositionY","ObjDuration",
				"abstract","event","new","struct","as","explicit","null","switch","base","extern","object","this",
				"bool","false","operator","throw","break","finally","out","true","byte","fixed","override","try",
				"case","float","params","typeof","catch","for","private","uint","char","foreach","protected",
				"ulong","checked","goto","public","unchecked","class","if","readonly","unsafe","const","implicit",
				"ref","ushort","continue","in","return","using","decimal","int","sbyte","virtual","default",
				"interface","sealed","volatile","delegate","internal","short","void","do","is","sizeof","while",
				"double","lock","stackalloc","else","long","static","enum","namespace","string"
			};

			int i;
			// Appends, so a second call adds every word again; IsUniqueWord only tests membership,
			// so duplicates don't change its answers.
			for( i = 0; i < key_words.Length; i++ )
			{
				DefinedWords.Add( key_words[ i ] );
			}


			MainFunc.ReturnType = VariableType.Void;
			MainFunc.Name = "Main";
			
			
			OnTimerFunc.ReturnType = VariableType.Void;
			OnTimerFunc.Name = "OnTimer";
			
			// Only Nodes is pointed at slot 0; Game keeps its old value, null after construction,
			// until SetCurrentGame runs.
			Nodes = Nodes0;
		}
	}
	
	/// <summary>
	/// Static front end over one shared SM_AI; every caller reads and edits the same model through
	/// AI.
	/// </summary>
	public sealed class AI_Manager
	{
		private static SM_AI _AI;
		private unsafe static AI_Fun* m_AIFun;
		
		public static string work_dir;
		
		
		
		public static List<ParameterDesp> Sensors; 
		public static List<ParameterDesp> Actions;
		
		public static SM_AI AI
		{
			get { return _AI; }
		}
		
		/// <summary>
		/// Runs once before the first use of AI_Manager. AllocHGlobal returns uninitialized memory,
		/// so a default AI_Fun is written into the block before any method is called on it.
		/// </summary>
		static unsafe AI_Manager()
		{
			_AI = new SM_AI();
			m_AIFun = (AI_Fun*)Marshal.AllocHGlobal( sizeof( AI_Fun ) );
			*m_AIFun = new AI_Fun();
		}
		
		/// <summary>
		/// Always returns true. It replaces Sensors and Actions with empty lists, so any lists
		/// given earlier to Init_CSR are lost.
		/// </summary>
		public unsafe static bool Init( CSR.CSRSystem* pSys )
		{
			m_AIFun->SetCSRSystem( pSys );
			_AI.Init();
			
			Sensors = new List<ParameterDesp>();
			Actions = new List<ParameterDesp>();
			
			return true;
		}
		/// <summary>
		/// Copies the item references into new lists, so later Add or Remove on the caller's lists
		/// doesn't reach these; a null argument makes AddRange throw.
		/// </summary>
		public static bool Init_CSR(List<ParameterDesp> sensors, List<ParameterDesp> actions )
		{
			Sensors = new List<ParameterDesp>();
			Actions = new List<ParameterDesp>();
			
			Sensors.AddRange( sensors );
			Actions.AddRange( actions );
			return true;
		}
		
		/// <summary>
		/// Rebuilds the current interface from MBI. Each LUT gets a clone of every entry; the pin
		/// lists get clones of named entries only, with the spaces taken out of their names. Names
		/// "A", "" and null give 3 LUT entries and 1 pin. MBI must not be _AI.MB_Interface itself,
		/// since the clears below would empty the source first. All states are dropped.
		/// </summary>
		public static void UpdateMBI( MotherBoard_Interface MBI )
		{
			MotherBoard_Interface MBI1 = _AI.MB_Interface;
			ParameterDesp pd;
			MBI1.OutputPins.Clear();
			MBI1.InputPins.Clear();
			MBI1.OutputPin_LUT.Clear();
			MBI1.InputPin_LUT.Clear();
			
			foreach( ParameterDesp pdi in MBI.InputPin_LUT )
			{
				// pd is one clone and the LUT gets a second clone of it, so the name change below
				// alters only the pin-list entry, never the LUT entry.
				pd = pdi.Clone() as ParameterDesp;
				MBI1.InputPin_LUT.Add( pd.Clone() as ParameterDesp );
				
				if( pd.Name == null || pd.Name.Length < 1 )
					continue;
				// For example "Left Motor" becomes "LeftMotor"; the LUT copy keeps the space.
				pd.Name = pd.Name.Replace( " ", "" );
				MBI1.InputPins.Add( pd );
				
			}

			foreach( ParameterDesp pdo in MBI.OutputPin_LUT )
			{
				pd = pdo.Clone() as ParameterDesp;
				MBI1.OutputPin_LUT.Add( pd.Clone() as ParameterDesp );
				
				if( pd.Name == null || pd.Name.Length < 1 )
					continue;
				pd.Name = pd.Name.Replace( " ", "" );
				MBI1.OutputPins.Add( pd );
			}

			_AI.States.Clear();
		}
		

		/// <summary>
		/// Nodes and Game become references to the slot, not copies, so later edits through them
		/// change that slot. An ID outside 0 to 8 leaves the current choice as it was.
		/// </summary>
		public static void SetCurrentGame(int GameID)
		{
			switch(GameID)
			{
				case 0:
					_AI.Nodes = _AI.Nodes0; _AI.Game = _AI.Game0; break;
				case 1:
					_AI.Nodes = _AI.Nodes1; _AI.Game = _AI.Game1; break;
				case 2:
					_AI.Nodes = _AI.Nodes2; _AI.Game = _AI.Game2; break;
				case 3:
					_AI.Nodes = _AI.Nodes3; _AI.Game = _AI.Game3; break;
				case 4:
					_AI.Nodes = _AI.Nodes4; _AI.Game = _AI.Game4; break;
				case 5:
					_AI.Nodes = _AI.Nodes5; _AI.Game = _AI.Game5; break;
				case 6:
					_AI.Nodes = _AI.Nodes6; _AI.Game = _AI.Game6; break;
				case 7:
					_AI.Nodes = _AI.Nodes7; _AI.Game = _AI.Game7; break;
				case 8:
					_AI.Nodes = _AI.Nodes8; _AI.Game = _AI.Game8; break;
			}
		}
		


		/// <summary>
		/// Renames the slot's FunctionDesp in place; when GameID is the current game, Game shows
		/// the new name too, as both refer to one object.
		/// </summary>
		public static void SetCurrentGameName(int GameID, string name)
		{
			switch(GameID)
			{
				case 0:
					_AI.Game0.Name = name; break;
				case 1:
					_AI.Game1.Name = name; break;
				case 2:
					_AI.Game2.Name = name; break;
				case 3:
					_AI.Game3.Name = name; break;
				case 4:
					_AI.Game4.Name = name; break;
				case 5:
					_AI.Game5.Name = name; break;
				case 6:
					_AI.Game6.Name = name; break;
				case 7:
					_AI.Game7.Name = name; break;
				case 8:
					_AI.Game8.Name = name; break;
			}
		}
		
		/// <summary>
		/// Returns nine names in slot order, so list index equals GameID; unnamed games give null
		/// entries.
		/// </summary>
		public static List<string> GetAllGameNames()
		{
			List<string> all_names = new List<string>();
			
			all_names.Add( _AI.Game0.Name );
			all_names.Add( _AI.Game1.Name );
			all_names.Add( _AI.Game2.Name );
			all_names.Add( _AI.Game3.Name );
			all_names.Add( _AI.Game4.Name );
			all_names.Add( _AI.Game5.Name );
			all_names.Add( _AI.Game6.Name );
			all_names.Add( _AI.Game7.Name );
			all_names.Add( _AI.Game8.Name );
			
			return all_names;
			
		}
		
		/// <summary>
		/// An ID outside 0 to 8 gives string.Empty, while a slot that has no name gives null.
		/// </summary>
		public static string GetGameName(int GameID)
		{
			switch(GameID)
			{
				case 0:
					return _AI.Game0.Name; 
				
				case 1:
					return _AI.Game1.Name;
				
				case 2:
					return _AI.Game2.Name;
				
				case 3:
					return _AI.Game3.Name;
				
				case 4:
					return _AI.Game4.Name; 
				
				case 5:
					return _AI.Game5.Name; 
				
				case 6:
					return _AI.Game6.Name;
				
				case 7:
					return _AI.Game7.Name; 
				
				case 8:
					return _AI.Game8.Name;
			}
			
			return string.Empty;
		}
		/// <summary>
		/// Resets the model to ten predefined global variables, empty states and empty node lists.
		/// Game names, reserved words and the motherboard interface are kept.
		/// </summary>
		public static void NewAI()
		{
			_AI.GVariables.Clear();
			VariableDesp vd;
			
			vd = new VariableDesp();
			vd.Name = "Duration";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );

			vd = new VariableDesp();
			vd.Name = "SuperDuration";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "bGameEnd";
			vd.VarType = VariableType.Bool;
			vd.ArraryLength = 0;
			// bool.FalseString is "False", so the stored initial value is "false".
			vd.InitialValue = bool.FalseString.ToLower();
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "CurAction";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "-1";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "CurGame";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "SuperObj_Num";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "SuperObj_X";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "SuperObj_Y";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );


			vd = new VariableDesp();
			vd.Name = "Teleport";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );
			
			vd = new VariableDesp();
			vd.Name = "LoadedObjects";
			vd.VarType = VariableType.Int16;
			vd.ArraryLength = 0;
			vd.InitialValue = "0";
			_AI.GVariables.Add( vd );
					
			_AI.MainFunc.Name = "Main";
			_AI.MainFunc.FuncType = FunctionType.Fixed;
			
			_AI.OnTimerFunc.Name = "OnTimer";
			_AI.OnTimerFunc.FuncType = FunctionType.Fixed;
			
			_AI.States.Clear();
			// Nodes aliases one of the slots cleared below, so this repeats one of those clears;
			// it throws if Nodes is still null, so Init or SetCurrentGame must run first.
			_AI.Nodes.Clear();
			
			_AI.Nodes0.Clear();
			_AI.Nodes1.Clear();
			_AI.Nodes2.Clear();
			_AI.Nodes3.Clear();
			_AI.Nodes4.Clear();
			_AI.Nodes5.Clear();
			_AI.Nodes6.Clear();
			_AI.Nodes7.Clear();
			_AI.Nodes8.Clear();
		}
		/// <summary>
		/// Comparison is ordinal and case-sensitive: "Main" is rejected and "main" passes. Null
		/// gives false. Only reserved words, the two fixed function names and global variable names
		/// are checked.
		/// </summary>
		public unsafe static bool IsUniqueWord(string var_name)
		{
			if( var_name == null )
				return false;
			
			if( var_name.Equals( "Main" ) )
				return false;
			
			if( var_name.Equals( "OnTimer" ) )
				return false;
			
			foreach( string s in _AI.DefinedWords )
			{
				if( s.Equals( var_name ) )
					return false;
			}
			
			foreach( VariableDesp vd in _AI.GVariables )
			{
				if( var_name.Equals( vd.Name ) )
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// This and the methods below forward to the AI_Fun block unchanged; their results come
		/// from that code.
		/// </summary>
		public unsafe static string GetAIFileName(bool bDance)
		{
			return m_AIFun->GetAIFileName( bDance );
		}
		
		/// <summary>
		/// Returns the first state whose Name matches. If none matches, the new state returned is
		/// not added to States, so changes made to it stay out of the model unless the caller adds
		/// it.
		/// </summary>
		public static SM_State FindState(string name)
		{			
			foreach( SM_State s in _AI.States )
			{
				if( s.Name.Equals( name ) )
				{
					return s;
				}
			}
			SM_State state = new SM_State();
			state.Init();
			return state;
		}
		
		public unsafe static bool CreateTree( TreeNode parent, List<SM_Node> Nodes )
		{
			return m_AIFun->CreateTree( parent, Nodes );
		}
		
		public unsafe static bool CreateTree( TreeNode parent )
		{
			return m_AIFun->CreateTree( parent );
		}
		public unsafe static bool IsSameInterface( List<ParameterDesp> pds1, List<ParameterDesp> pds2 )
		{

			return m_AIFun->IsSameInterface( pds1, pds2 );
		}
		
		public unsafe static int IsOldVersion(string filename)
		{
			return m_AIFun->IsOldVersion( filename );
		}
		
		public unsafe static bool Generate_AI_ActionList(TreeNode tree)
		{
			return m_AIFun->Generate_AI_ActionList( tree );
		}
		
		public unsafe static string SaveAIGUI( TreeNode tree, out bool bResults )
		{
			return m_AIFun->SaveAIGUI( tree, out bResults );
		}
		
		public unsafe static bool SaveAIGUI( TreeNode tree, string filename )
		{
			return m_AIFun->SaveAIGUI( tree, filename );
		}
		
		public unsafe static bool SaveAI(string CFile, string DLLFile, TreeNode tree, string RobotID)
		{
			return m_AIFun->SaveAI( CFile, DLLFile, tree, RobotID );
		}
		
		public unsafe static bool CompileAI(string CFile, string DLLFile, ref string error_info)
		{
			return m_AIFun->CompileAI( CFile, DLLFile, ref error_info );
		}
		
		
		public unsafe static bool CheckStatement(string condition, string action, ref string error_info )
		{
			return m_AIFun->CheckStatement( condition, action,ref error_info );
		}
		
		/// <summary>
		/// vt is cast without a range check, so an int outside VariableType is passed on as it is.
		/// </summary>
		public unsafe static string GetInitialValueString( string str , int vt, int len)
		{
			return m_AIFun->GetInitialValueString( str, (VariableType)vt, len );
		}
	}
}
