using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CBase.CSBase;

namespace CSR
{
	/// <summary>
	/// The work behind AI_Manager, on AI_Manager.AI. It lives in unmanaged memory, so it holds
	/// only the pointer to the CSRSystem that AI_Manager.Init hands in.
	/// </summary>
	public unsafe struct AI_Fun
	{
		private CSRSystem* m_pSys;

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

		public string GetInitialValueString( string str, VariableType vt, int len ) { throw new NotImplementedException(); }
		public bool CheckStatement( string condition, string action, ref string error_info ) { throw new NotImplementedException(); }
		public bool SaveAI( string CFile, string DLLFile, TreeNode tree, string RobotID ) { throw new NotImplementedException(); }
		public bool CompileAI( string CFile, string DLLFile, ref string error_info ) { throw new NotImplementedException(); }
	}
}
