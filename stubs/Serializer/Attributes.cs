// Stand-in for the level serializer's marker attributes and its imported namespaces (plain: markers only).
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SerializeThis : Attribute {
}

[AttributeUsage(AttributeTargets.Class)]
public class DoNotSerializePublic : Attribute {
}

// An empty namespace is not kept in the assembly, so each holds one internal type for `using` to find.
namespace DataPersistence {
	internal static class Namespace {
	}
}

namespace SaveLoadSystem {
	internal static class Namespace {
	}
}
