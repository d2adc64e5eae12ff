using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using CBase.CSBase;

namespace CSR
{
	/// <summary>
	/// The platform's root, user and ini file. It lives in unmanaged memory, so each string is
	/// kept as a block from StringToHGlobalUni; a zero block means not set.
	/// </summary>
	public unsafe struct CSRSystem
	{
		private IntPtr m_Root;
		private IntPtr m_User;
		private IntPtr m_IniFile;

		private static string Get( IntPtr p )
		{
			return p == IntPtr.Zero ? null : Marshal.PtrToStringUni( p );
		}

		private static void Set( ref IntPtr p, string s )
		{
			if( p != IntPtr.Zero )
				Marshal.FreeHGlobal( p );
			p = Marshal.StringToHGlobalUni( s );
		}

		/// <summary>
		/// Frees the block p from AllocHGlobal with its strings; a null p is left alone.
		/// </summary>
		public static void Free( CSRSystem* p )
		{
			if( p == null )
				return;
			Marshal.FreeHGlobal( p->m_Root );
			Marshal.FreeHGlobal( p->m_User );
			Marshal.FreeHGlobal( p->m_IniFile );
			Marshal.FreeHGlobal( (IntPtr)p );
		}

		/// <summary>
		/// The program's folder while no root is set.
		/// </summary>
		private string Root
		{
			get { return Get( m_Root ) ?? AppDomain.CurrentDomain.BaseDirectory; }
		}

		public string IniFile
		{
			get { return Get( m_IniFile ); }
		}

		/// <summary>
		/// Root becomes the program's folder/Platform; the ini there holds the User and ID lines.
		/// </summary>
		public bool Init( string Platform, string User, int ID )
		{
			if( string.IsNullOrEmpty( Platform ) || string.IsNullOrEmpty( User ) )
				return false;
			Set( ref m_Root, Path.Combine( AppDomain.CurrentDomain.BaseDirectory, Platform ) );
			Set( ref m_IniFile, Path.Combine( Root, Platform + ".ini" ) );
			InitUser( User );
			File.WriteAllLines( IniFile, new string[]{ "User=" + User, "ID=" + ID } );
			return true;
		}

		/// <summary>
		/// Creates all the user's folders.
		/// </summary>
		public void InitUser( string User )
		{
			Set( ref m_User, User );
			foreach( CoSpaceFolder folder in Enum.GetValues( typeof( CoSpaceFolder ) ) )
				Directory.CreateDirectory( GetCSFolder( folder ) );
		}

		public string GetCSFolder( CoSpaceFolder folder )
		{
			return Path.Combine( Root, Get( m_User ) ?? string.Empty, folder.ToString() );
		}

		/// <summary>
		/// The robot RUID keeps its folders under web_str; returns web_str/RUID.
		/// </summary>
		public string InitRobot( string web_str, string RUID )
		{
			if( string.IsNullOrEmpty( web_str ) || string.IsNullOrEmpty( RUID ) )
				return string.Empty;
			Set( ref m_Root, web_str );
			InitUser( RUID );
			return Path.Combine( web_str, RUID );
		}

		/// <summary>
		/// Calls the public method SC of type SB in the assembly file SA, static or on a new
		/// instance, with SD when it takes one argument. Returns the result as text, empty for
		/// void or when SA, SB or SC is not there.
		/// </summary>
		public string IVCall( string SA, string SB, string SC, string SD )
		{
			if( !File.Exists( SA ) )
				return string.Empty;
			Type type = Assembly.LoadFrom( SA ).GetType( SB );
			MethodInfo mi = type == null ? null : type.GetMethod( SC );
			if( mi == null )
				return string.Empty;
			object[] args = mi.GetParameters().Length == 1 ? new object[]{ SD } : null;
			object result = mi.Invoke( mi.IsStatic ? null : Activator.CreateInstance( type ), args );
			return result == null ? string.Empty : result.ToString();
		}
	}
}
