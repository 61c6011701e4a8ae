/// <summary>
/// A mechanic that spawns elements of one type into cells, with per-column, concurrency-limit and
/// probability settings.
/// </summary>
public interface MechanicSpawnableInterface
{
	ElementType ElementType { get; }

	bool CanSpawn(SpawningBorder border);

	IElement Spawn(CellRC rc, float chance);

	void clear();

	void setColumnSpawnable(int column, bool spawnable = true);

	void setConcurrentLimit(int value);

	void setProbability(float value);
}
