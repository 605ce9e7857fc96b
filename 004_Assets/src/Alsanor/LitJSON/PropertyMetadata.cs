/*
 * Records, for one mapped member, its reflection info, whether it is a field, its type and its
 * ignore flags for each direction.
 */
using System.Reflection;

namespace Alsanor.LitJSON {
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool IsField;
		public System.Type Type;
		public bool IgnoreInSerialization;
		public bool IgnoreInDeserialization;
	}
}
