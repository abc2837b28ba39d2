// Stand-in for the SmartFox 2X client library: user and room variables, a name and a typed value set by the server.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
	// Value is a string, bool, int, long, double, SFSObject or SFSArray (null when the variable is null).
	public class UserVariable {
		public UserVariable(string name, object value) {
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; private set; }
		public bool IsNull { get { return Value == null; } }

		public bool GetBoolValue() { return Value is bool && (bool)Value; }
		public int GetIntValue() { return SFSValue.ToInt(Value); }
		public long GetLongValue() { return SFSValue.ToLong(Value); }
		public double GetDoubleValue() { return SFSValue.ToDouble(Value); }
		public string GetStringValue() { return Value as string; }
		public ISFSObject GetSFSObjectValue() { return Value as SFSObject; }
		public ISFSArray GetSFSArrayValue() { return Value as SFSArray; }

		public override string ToString() { return "[Var: " + Name + ", Value: " + Value + "]"; }
	}

	// A room variable reads as a user variable does (the game assigns one to the other).
	public class RoomVariable : UserVariable {
		public RoomVariable(string name, object value) : base(name, value) {
		}
	}
}
