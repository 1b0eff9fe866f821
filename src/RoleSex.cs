// Sex of a role model (item table var1 of a role item).
public enum RoleSex {
	Man = 1
}
