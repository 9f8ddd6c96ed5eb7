// Each panel is the child of the Canvas named after its type.
public enum UIPanelType {
	CoverPanel,
	OverPanel,
}
