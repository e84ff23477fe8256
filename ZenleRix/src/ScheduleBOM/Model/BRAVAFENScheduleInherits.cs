/*
 * Four inheritance levels, implicitly 0 to 3; None is the default.
 */
namespace ZenleRix.ScheduleBOM.Model
{
    public enum BRAVAFENScheduleInherits
	{
		None,
		Entity,
		Component,
		Object
	}
}
