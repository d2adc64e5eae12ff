using System;
using System.Collections.Generic;
using CSR;

namespace CBase.CSBase
{
	/// <summary>
	/// The user's folders, numbered 0..21. A member's name is the folder's name on disk.
	/// </summary>
	public enum CoSpaceFolder
	{
		AI, Project, Map, Robot, Team, Model, Texture, Image, Sound, Music, Video,
		Font, Script, Config, Data, Log, Temp, Backup, Replay, Record, Download, Help
	}

	/// <summary>
	/// One pin, sensor or action: a name and its type.
	/// </summary>
	[Serializable()]
	public class ParameterDesp : ICloneable
	{
		public string Name;
		public VariableType VarType;

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// One global of the AI.
	/// </summary>
	[Serializable()]
	public class VariableDesp
	{
		public string Name;
		public VariableType VarType;
		public int ArraryLength;
		public string InitialValue;
	}

	[Serializable()]
	public class FunctionDesp
	{
		public string Name;
		public VariableType ReturnType;
		public FunctionType FuncType;
	}

	/// <summary>
	/// The board's pins: the LUTs hold every entry, the pin lists the named ones.
	/// </summary>
	[Serializable()]
	public class MotherBoard_Interface
	{
		public List<ParameterDesp> InputPins;
		public List<ParameterDesp> OutputPins;
		public List<ParameterDesp> InputPin_LUT;
		public List<ParameterDesp> OutputPin_LUT;

		public MotherBoard_Interface( )
		{
			InputPins = new List<ParameterDesp>( );
			OutputPins = new List<ParameterDesp>( );
			InputPin_LUT = new List<ParameterDesp>( );
			OutputPin_LUT = new List<ParameterDesp>( );
		}
	}

	[Serializable()]
	public class SM_State
	{
		public string Name;

		public void Init()
		{
			Name = string.Empty;
		}
	}

	/// <summary>
	/// One step of a stage: if Condition holds, Action runs. Level 1 is the top of the tree, at
	/// most SM_AI.tree_max_depth.
	/// </summary>
	[Serializable()]
	public class SM_Node
	{
		public string Name;
		public string Condition;
		public string Action;
		public int Level;
	}
}
