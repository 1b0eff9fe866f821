// Role properties: the index into ProtoCode.RoleInfo.props, and the keys of RoleData.propDict.
public enum RolePropKey {
	Level = 0,
	Gold = 1,
	Diamonds = 2,
	Hp = 3,
	Durability = 4
}
