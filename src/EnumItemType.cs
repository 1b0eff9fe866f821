// Item table "type": weapons with a skill and armor; other values are the remaining items.
public enum EnumItemType {
	Skill = 1,
	Armor = 2
}
