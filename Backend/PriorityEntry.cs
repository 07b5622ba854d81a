/// <summary>
/// Holds two integer values, Primary and Secondary, both starting at zero.
/// </summary>
internal class PriorityEntry {
	public int Primary;
	public int Secondary;

	public PriorityEntry() {
	}
}
