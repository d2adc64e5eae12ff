using System;
using System.Collections.Generic;
using System.Windows.Forms;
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

		public string GetAIFileName( bool bDance ) { throw new NotImplementedException(); }
		public bool CreateTree( TreeNode parent, List<SM_Node> Nodes ) { throw new NotImplementedException(); }
		public bool CreateTree( TreeNode parent ) { throw new NotImplementedException(); }
		public bool Generate_AI_ActionList( TreeNode tree ) { throw new NotImplementedException(); }
		public bool IsSameInterface( List<ParameterDesp> pds1, List<ParameterDesp> pds2 ) { throw new NotImplementedException(); }
		public int IsOldVersion( string filename ) { throw new NotImplementedException(); }
		public bool SaveAIGUI( TreeNode tree, string filename ) { throw new NotImplementedException(); }
		public string SaveAIGUI( TreeNode tree, out bool bResults ) { throw new NotImplementedException(); }
		public string GetInitialValueString( string str, VariableType vt, int len ) { throw new NotImplementedException(); }
		public bool CheckStatement( string condition, string action, ref string error_info ) { throw new NotImplementedException(); }
		public bool SaveAI( string CFile, string DLLFile, TreeNode tree, string RobotID ) { throw new NotImplementedException(); }
		public bool CompileAI( string CFile, string DLLFile, ref string error_info ) { throw new NotImplementedException(); }
	}
}
