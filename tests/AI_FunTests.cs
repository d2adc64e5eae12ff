/*
 * Tests the round trip between stage node lists and TreeNode trees, the comparison of pin lists,
 * saving the design XML and recognising its format, and the path of the AI DLL. The constructor
 * reinitialises the platform for user User and starts a new AI, so no test sees another test's
 * stages or project name.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CBase.CSBase;
using CSR;
using Xunit;

namespace Tests
{
	public class AI_FunTests
	{
		public AI_FunTests()
		{
			CS.Core.System.Init( "Platform", "User", 7 );
			AI_Manager.NewAI();
		}

		/// <summary>
		/// Only Name and Level are set; Condition and Action stay null, which these tree and save
		/// checks don't need.
		/// </summary>
		private static SM_Node Node( string name, int level )
		{
			SM_Node node = new SM_Node();
			node.Name = name;
			node.Level = level;
			return node;
		}

		/// <summary>
		/// Fails the test if the levels are rejected; with no nodes, the tree gets no children.
		/// </summary>
		private static TreeNode Tree( params SM_Node[] nodes )
		{
			TreeNode tree = new TreeNode();
			Assert.True( AI_Manager.CreateTree( tree, new List<SM_Node>( nodes ) ) );
			return tree;
		}

		[Fact]
		public void StageNodesGoToATreeAndBack()
		{
			AI_Manager.SetCurrentGame( 1 );
			// Levels 1, 2, 2, 1 put b and c under a and d beside a, so the tree has two top
			// children and c is a's second child.
			AI_Manager.AI.Nodes.AddRange( new[]{ Node( "a", 1 ), Node( "b", 2 ), Node( "c", 2 ), Node( "d", 1 ) } );
			TreeNode tree = new TreeNode();
			Assert.True( AI_Manager.CreateTree( tree ) );
			Assert.Equal( 2, tree.Nodes.Count );
			Assert.Equal( "c", tree.Nodes[ 0 ].Nodes[ 1 ].Text );

			// The edited text must reach the stage, because rebuilding the list takes each node's
			// name from its TreeNode's Text.
			tree.Nodes[ 0 ].Nodes[ 1 ].Text = "edited";
			Assert.True( AI_Manager.Generate_AI_ActionList( tree ) );
			Assert.Equal( new[]{ "a", "b", "edited", "d" }, AI_Manager.AI.Nodes1.ConvertAll( n => n.Name ) );
			Assert.Equal( new[]{ 1, 2, 2, 1 }, AI_Manager.AI.Nodes1.ConvertAll( n => n.Level ) );

			// CreateTree clears the tree before it adds nodes, so after level 3 follows level 1
			// the tree holds only a. The untagged child added next then makes the rebuild fail,
			// and Nodes1 keeps its four nodes.
			Assert.False( AI_Manager.CreateTree( tree, new List<SM_Node>{ Node( "a", 1 ), Node( "skip", 3 ) } ) );
			tree.Nodes.Add( "no node" );
			Assert.False( AI_Manager.Generate_AI_ActionList( tree ) );
			Assert.Equal( 4, AI_Manager.AI.Nodes1.Count );
		}

		[Fact]
		public void IsSameInterfaceComparesNamesAndTypesInOrder()
		{
			ParameterDesp a = new ParameterDesp();
			a.Name = "A";
			// The clone has the same Name and VarType, so the lists start out equal; then the
			// count, the type and the name are each changed in turn.
			ParameterDesp b = a.Clone() as ParameterDesp;
			List<ParameterDesp> one = new List<ParameterDesp>{ a };
			Assert.True( AI_Manager.IsSameInterface( one, new List<ParameterDesp>{ b } ) );
			Assert.False( AI_Manager.IsSameInterface( one, new List<ParameterDesp>{ b, b } ) );
			b.VarType = VariableType.Bool;
			Assert.False( AI_Manager.IsSameInterface( one, new List<ParameterDesp>{ b } ) );
			b.VarType = a.VarType;
			b.Name = "B";
			Assert.False( AI_Manager.IsSameInterface( one, new List<ParameterDesp>{ b } ) );
		}

		[Fact]
		public void SaveAIGUIWritesTheDesignAndIsOldVersionTellsItsFormat()
		{
			// The second save treats design.xml as a folder, so the writer throws and the save
			// returns false.
			string file = Path.Combine( Path.GetTempPath(), "design.xml" );
			Assert.True( AI_Manager.SaveAIGUI( Tree( Node( "a", 1 ) ), file ) );
			Assert.Equal( 0, AI_Manager.IsOldVersion( file ) );
			Assert.False( AI_Manager.SaveAIGUI( Tree( Node( "a", 1 ) ), Path.Combine( file, "x.xml" ) ) );

			XmlDocument doc = new XmlDocument();
			doc.Load( file );
			// Removes the nine stage lists; XmlConvert.EncodeLocalName gives the element names
			// with their encoded space. The file still deserialises but has no SM Nodes0, so it
			// counts as the old format.
			for( int i = 0; i < 9; i++ )
				doc.DocumentElement.RemoveChild( doc.DocumentElement[ XmlConvert.EncodeLocalName( "SM Nodes" + i ) ] );
			doc.Save( file );
			Assert.Equal( 1, AI_Manager.IsOldVersion( file ) );
			File.WriteAllText( file, "not xml" );
			Assert.Equal( -1, AI_Manager.IsOldVersion( file ) );

			bool bResults;
			// ProjectName is still empty here, so nothing is written and the returned path is
			// empty.
			Assert.Equal( string.Empty, AI_Manager.SaveAIGUI( Tree(), out bResults ) );
			Assert.False( bResults );
			AI_Manager.AI.ProjectName = "Demo";
			string saved = AI_Manager.SaveAIGUI( Tree( Node( "a", 1 ) ), out bResults );
			Assert.True( bResults );
			// ProjectFolder is empty, so the file goes into the user's Project folder as
			// ProjectName.xml.
			Assert.Equal( Path.Combine( CS.Core.System.GetCSFolder( (int)CoSpaceFolder.Project ), "Demo.xml" ), saved );
			Assert.Equal( 0, AI_Manager.IsOldVersion( saved ) );
		}

		[Fact]
		public void GetAIFileNameIsInTheUsersAIFolder()
		{
			string folder = CS.Core.System.GetCSFolder( (int)CoSpaceFolder.AI );
			Assert.Equal( Path.Combine( folder, "AI.dll" ), AI_Manager.GetAIFileName( false ) );
			Assert.Equal( Path.Combine( folder, "Dance.dll" ), AI_Manager.GetAIFileName( true ) );
		}
	}
}
