using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using CBase.CSBase;
using CSR;
namespace CS.Core
{
	/// <summary>
	/// Inside CS.Core this class hides the System namespace, so System here means this class.
	/// </summary>
	public class System
	{
		
		unsafe static CSR.CSRSystem* m_CSRSystem;
		/// <summary>
		/// The last blocks from Init and from InitRobot or IVCall; the next call of the same kind
		/// frees its one.
		/// </summary>
		unsafe static CSR.CSRSystem* m_InitSystem, m_RobotSystem;

		/// <summary>
		/// Every call allocates a new CSRSystem, passes it to AI_Manager and frees the one that
		/// AI_Manager held before. The result is the ini
		/// path, a comma, then "True" or "False", e.g. "x.ini,True".
		/// </summary>
		public unsafe static string Init( string Platform, string User, int ID )
		{
			CSRSystem.Free( m_InitSystem );
			m_CSRSystem = m_InitSystem = (CSRSystem*)Marshal.AllocHGlobal( sizeof( CSRSystem ) );
			*m_CSRSystem = new CSRSystem();

			bool bInit = m_CSRSystem->Init( Platform, User, ID );
			CSR.AI_Manager.Init( m_CSRSystem );
			
			return m_CSRSystem->IniFile + "," + bInit;
		}
		
		/// <summary>
		/// Replaces m_CSRSystem with a fresh block, so later InitUser and GetCSFolder calls use
		/// this one, not the one held by AI_Manager. The block that InitRobot or IVCall made
		/// before is freed.
		/// </summary>
		public unsafe static string InitRobot( string web_str, string RUID )
		{
			CSRSystem.Free( m_RobotSystem );
			m_CSRSystem = m_RobotSystem = (CSRSystem*)Marshal.AllocHGlobal( sizeof( CSRSystem ) );
			*m_CSRSystem = new CSRSystem();

			return m_CSRSystem->InitRobot( web_str, RUID );
			
		}
		
		/// <summary>
		/// Also replaces m_CSRSystem with a fresh block, like InitRobot.
		/// </summary>
		public unsafe static string IVCall( string SA, string SB, string SC, string SD)
		{
			CSRSystem.Free( m_RobotSystem );
			m_CSRSystem = m_RobotSystem = (CSRSystem*)Marshal.AllocHGlobal( sizeof( CSRSystem ) );
			*m_CSRSystem = new CSRSystem();
			return m_CSRSystem->IVCall( SA, SB, SC, SD );
		}
		
		
		/// <summary>
		/// One of the Init methods must run first; before that m_CSRSystem is a null pointer.
		/// </summary>
		public unsafe static void InitUser(string User)
		{
			m_CSRSystem->InitUser( User );
		}


		public unsafe static string GetCSFolder(int folder)
		{
			// Only 0..21 inclusive are passed on as CoSpaceFolder; any other value returns "C:\\".
			if( folder >= 0 && folder <= (int)CoSpaceFolder.Help )
				return m_CSRSystem->GetCSFolder( (CoSpaceFolder)folder );
			return "C:\\";
		}
		
		/// <summary>
		/// U1 reads the native return as a one-byte bool instead of the default four-byte BOOL.
		/// </summary>
		[DllImport("Compiler.dll",EntryPoint="StartCompile")]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool Generate( string SS, string SEC, string SC, string SCPP);


	}
}
