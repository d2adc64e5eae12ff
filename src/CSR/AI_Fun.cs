using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CBase.CSBase;
using Microsoft.CSharp;

namespace CSR
{
	/// <summary>
	/// The work behind AI_Manager, on AI_Manager.AI. It lives in unmanaged memory, so it holds
	/// only the pointer to the CSRSystem that AI_Manager.Init hands in.
	/// </summary>
	public unsafe struct AI_Fun
	{
		private CSRSystem* m_pSys;

		/// <summary>
		/// The C# type of each VariableType, by its value.
		/// </summary>
		private static readonly string[] CSharpTypes = { "void", "byte", "short", "bool", "float", "string", "byte[]", "short[]" };

		public void SetCSRSystem( CSRSystem* pSys )
		{
			m_pSys = pSys;
		}

		public string GetAIFileName( bool bDance )
		{
			return Path.Combine( m_pSys->GetCSFolder( CoSpaceFolder.AI ), bDance ? "Dance.dll" : "AI.dll" );
		}

		/// <summary>
		/// Replaces parent's children with one TreeNode per node, nested by Level. Stops with false
		/// at a Level below 1, above SM_AI.tree_max_depth, or one that skips a level.
		/// </summary>
		public bool CreateTree( TreeNode parent, List<SM_Node> Nodes )
		{
			TreeNode[] last = new TreeNode[ SM_AI.tree_max_depth + 1 ];
			int level = 0;
			last[ 0 ] = parent;
			parent.Nodes.Clear();
			foreach( SM_Node node in Nodes )
			{
				if( node.Level < 1 || node.Level > SM_AI.tree_max_depth || node.Level > level + 1 )
					return false;
				level = node.Level;
				last[ level ] = last[ level - 1 ].Nodes.Add( node.Name );
				last[ level ].Tag = node;
			}
			return true;
		}

		public bool CreateTree( TreeNode parent )
		{
			return CreateTree( parent, AI_Manager.AI.Nodes );
		}

		/// <summary>
		/// Refills the selected stage from tree's descendants in pre-order, each Tag's node taking
		/// the TreeNode's Text and depth. False, and the stage kept, on a Tag that is no SM_Node or
		/// a depth past tree_max_depth.
		/// </summary>
		public bool Generate_AI_ActionList( TreeNode tree )
		{
			List<SM_Node> nodes = new List<SM_Node>();
			if( !AddNodes( tree.Nodes, 1, nodes ) )
				return false;
			AI_Manager.AI.Nodes.Clear();
			AI_Manager.AI.Nodes.AddRange( nodes );
			return true;
		}

		private static bool AddNodes( TreeNodeCollection tree_nodes, int level, List<SM_Node> nodes )
		{
			foreach( TreeNode tn in tree_nodes )
			{
				SM_Node node = tn.Tag as SM_Node;
				if( node == null || level > SM_AI.tree_max_depth )
					return false;
				node.Name = tn.Text;
				node.Level = level;
				nodes.Add( node );
				if( !AddNodes( tn.Nodes, level + 1, nodes ) )
					return false;
			}
			return true;
		}

		public bool IsSameInterface( List<ParameterDesp> pds1, List<ParameterDesp> pds2 )
		{
			if( pds1.Count != pds2.Count )
				return false;
			for( int i = 0; i < pds1.Count; i++ )
			{
				if( pds1[ i ].Name != pds2[ i ].Name || pds1[ i ].VarType != pds2[ i ].VarType )
					return false;
			}
			return true;
		}

		/// <summary>
		/// -1: no readable SM_AI XML; 1: the old format, with no "SM Nodes0" list; 0: the current one.
		/// </summary>
		public int IsOldVersion( string filename )
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load( filename );
				new XmlSerializer( typeof( SM_AI ) ).Deserialize( new XmlNodeReader( doc ) );
				return doc.DocumentElement[ XmlConvert.EncodeLocalName( "SM Nodes0" ) ] == null ? 1 : 0;
			}
			catch( Exception )
			{
				return -1;
			}
		}

		public bool SaveAIGUI( TreeNode tree, string filename )
		{
			if( !Generate_AI_ActionList( tree ) )
				return false;
			try
			{
				using( StreamWriter sw = new StreamWriter( filename ) )
					new XmlSerializer( typeof( SM_AI ) ).Serialize( sw, AI_Manager.AI );
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Saves to ProjectFolder/ProjectName.xml, in the Project folder when ProjectFolder is empty,
		/// and returns that path; string.Empty when there is no ProjectName.
		/// </summary>
		public string SaveAIGUI( TreeNode tree, out bool bResults )
		{
			SM_AI ai = AI_Manager.AI;
			bResults = false;
			if( string.IsNullOrEmpty( ai.ProjectName ) )
				return string.Empty;
			string folder = string.IsNullOrEmpty( ai.ProjectFolder ) ? m_pSys->GetCSFolder( CoSpaceFolder.Project ) : ai.ProjectFolder;
			string filename = Path.Combine( folder, ai.ProjectName + ".xml" );
			bResults = SaveAIGUI( tree, filename );
			return filename;
		}

		/// <summary>
		/// The C# initialiser of a global of type vt, with a default for an empty str.
		/// </summary>
		public string GetInitialValueString( string str, VariableType vt, int len )
		{
			bool empty = string.IsNullOrEmpty( str );
			switch( vt )
			{
				case VariableType.Byte:
				case VariableType.Int16:
					return empty ? "0" : str;
				case VariableType.Bool:
					return empty ? "false" : str.ToLower();
				case VariableType.Float:
					return ( empty ? "0" : str ) + "f";
				case VariableType.String:
					return "\"" + str + "\"";
				case VariableType.ByteArray:
				case VariableType.Int16Array:
					return "new " + CSharpTypes[ (int)vt ].Replace( "[]", "[" + len + "]" ) + ( empty ? "" : " { " + str + " }" );
			}
			return string.Empty;
		}

		/// <summary>
		/// The AI's globals, sensors and actions as static fields of the generated class.
		/// </summary>
		private string Declarations()
		{
			StringBuilder sb = new StringBuilder();
			foreach( VariableDesp vd in AI_Manager.AI.GVariables )
				sb.AppendLine( "public static " + CSharpTypes[ (int)vd.VarType ] + " " + vd.Name + " = " + GetInitialValueString( vd.InitialValue, vd.VarType, vd.ArraryLength ) + ";" );
			foreach( ParameterDesp pd in AI_Manager.Sensors.Concat( AI_Manager.Actions ) )
				sb.AppendLine( "public static " + CSharpTypes[ (int)pd.VarType ] + " " + pd.Name + ";" );
			return sb.ToString();
		}

		/// <summary>
		/// Compiles source into the library DLLFile, or in memory when DLLFile is null. The
		/// compiler's messages go to error_info.
		/// </summary>
		private static bool Compile( string source, string DLLFile, ref string error_info )
		{
			CompilerParameters cp = new CompilerParameters();
			cp.GenerateInMemory = DLLFile == null;
			cp.OutputAssembly = DLLFile;
			CompilerResults cr = new CSharpCodeProvider().CompileAssemblyFromSource( cp, source );
			error_info = string.Empty;
			foreach( CompilerError ce in cr.Errors )
				error_info += ce.ToString() + Environment.NewLine;
			return !cr.Errors.HasErrors;
		}

		public bool CheckStatement( string condition, string action, ref string error_info )
		{
			string source = "public class AI\n{\n" + Declarations() + "public static void Check()\n{\nif( " + condition + " )\n{\n" + action + "\n}\n}\n}\n";
			return Compile( source, null, ref error_info );
		}

		/// <summary>
		/// Writes the C# source of the AI to CFile, each stage a method GameN of nested ifs by
		/// Level, and compiles it into DLLFile.
		/// </summary>
		public bool SaveAI( string CFile, string DLLFile, TreeNode tree, string RobotID )
		{
			if( !Generate_AI_ActionList( tree ) )
				return false;
			SM_AI ai = AI_Manager.AI;
			ai.RobotID = RobotID;
			List<SM_Node>[] stages = { ai.Nodes0, ai.Nodes1, ai.Nodes2, ai.Nodes3, ai.Nodes4, ai.Nodes5, ai.Nodes6, ai.Nodes7, ai.Nodes8 };
			FunctionDesp[] games = { ai.Game0, ai.Game1, ai.Game2, ai.Game3, ai.Game4, ai.Game5, ai.Game6, ai.Game7, ai.Game8 };

			StringBuilder sb = new StringBuilder( "using System;\npublic class AI\n{\n" );
			sb.Append( Declarations() );
			sb.AppendLine( "public const string RobotID = \"" + RobotID + "\";" );
			sb.AppendLine( "public static void " + ai.MainFunc.Name + "()\n{\nswitch( CurGame )\n{" );
			for( int i = 0; i < stages.Length; i++ )
				sb.AppendLine( "case " + i + ": Game" + i + "(); break;" );
			sb.AppendLine( "}\n}\npublic static void " + ai.OnTimerFunc.Name + "()\n{\n}" );
			for( int i = 0; i < stages.Length; i++ )
			{
				sb.AppendLine( "// " + games[ i ].Name + "\npublic static void Game" + i + "()\n{" );
				int level = 0;
				foreach( SM_Node node in stages[ i ] )
				{
					for( ; level >= node.Level; level-- )
						sb.AppendLine( "}" );
					sb.AppendLine( "if( " + node.Condition + " )\n{\n" + node.Action );
					level = node.Level;
				}
				for( ; level >= 0; level-- )
					sb.AppendLine( "}" );
			}
			sb.AppendLine( "}" );
			File.WriteAllText( CFile, sb.ToString() );

			string error_info = string.Empty;
			return CompileAI( CFile, DLLFile, ref error_info );
		}

		public bool CompileAI( string CFile, string DLLFile, ref string error_info )
		{
			if( !File.Exists( CFile ) )
			{
				error_info = "File not found: " + CFile;
				return false;
			}
			return Compile( File.ReadAllText( CFile ), DLLFile, ref error_info );
		}
	}
}
