// Stand-in for the billing plug-in's UnibillState (the result of initialising).
public enum UnibillState {
	SUCCESS
}
