/*
 * Mechanic that spawns its element type at one border of the grid. Spawn(rc, chance) creates an
 * element only when all of these hold: spawning is enabled, the roll is below the set probability,
 * the concurrent limit allows another, rc is the border cell of a spawnable column, and the level
 * goal still needs more. Retaining the mechanic disables spawning and releasing enables it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.pool.api;

public class MechanicSpawnableAbstract : MechanicElementAbstract, MechanicSpawnableInterface
{
	/// <summary>
	/// Columns switched off by setColumnSpawnable; a column the grid lacks is not spawnable either
	/// way.
	/// </summary>
	private List<int> disabledSpawnColumns = new List<int>(9);
	private int concurrentLimit;
	private float probability;
	private readonly SpawningBorder spawningBorder;
	private bool isSpawningEnabled;

	public MechanicSpawnableAbstract (ElementType elementType, SpawningBorder border = SpawningBorder.TOP) : base (elementType)
	{
		this.spawningBorder = border;
		this.isSpawningEnabled = true;
		this.concurrentLimit = 0;
		this.probability = 0f;
	}

	public ElementType ElementType { get { return this.elementType; } }

	protected virtual void SetSpawningEnabled(bool value = true) {
		this.isSpawningEnabled = value;
	}

	/// <summary>
	/// IsColumnSpawnable also checks the grid, so disabling a column the grid lacks adds nothing.
	/// Enabling a column removes it from the list if present.
	/// </summary>
	public void setColumnSpawnable (int column, bool spawnable = true)	{
		if(spawnable) {
			if(!this.IsColumnSpawnable(column)) {
				this.disabledSpawnColumns.Remove(column);
			}
		} else if(this.IsColumnSpawnable(column)) {
			this.disabledSpawnColumns.Add(column);
		}
	}

	protected bool IsColumnSpawnable (int column)	{
		bool result = grid.hasColumn(column);
		if(result && this.disabledSpawnColumns.Contains(column)) {
			result = false;
		}
		return result;
	}

	private bool CellIsSpawning (CellRC rc) {
		bool isSpawning = false;
		if(grid.hasCell(rc) && this.IsColumnSpawnable(rc.column)) {
			switch (this.spawningBorder) {
				case SpawningBorder.TOP:
					isSpawning = rc.Equals(grid.GetColumnTopCell(rc.column).rc);
					break;
				case SpawningBorder.BOTTOM:
					isSpawning = rc.Equals(grid.GetColumnBottomCell(rc.column).rc);
					break;
				// For any other border value, only the rc of CellHolder.Undefined counts as a
				// spawning cell.
				default:
					isSpawning = rc.Equals(CellHolder.Undefined.rc);
					break;
			}
		}
		return isSpawning;
	}

	public bool CanSpawn (SpawningBorder border) {
		return this.spawningBorder == border;
	}

	/// <summary>
	/// A concurrentLimit of 0 means no limit; with a limit of 3 and 3 tracked elements, further
	/// spawns are refused. The probability starts at 0, so no spawn passes until setProbability
	/// raises it.
	/// </summary>
	protected virtual bool CanSpawn (CellRC rc, float chance) {
		return this.isSpawningEnabled && chance < this.probability
			&& (this.concurrentLimit == 0 || this.Elements.Count() < this.concurrentLimit)
			&& this.CellIsSpawning(rc)
			&& this.CheckOnGoalMissing();
	}

	/// <summary>
	/// A negative rest, such as the base objective's -1, means no goal limit. A rest of 0 stops
	/// spawning, and a rest of 4 with 4 tracked elements stops it too.
	/// </summary>
	protected virtual bool CheckOnGoalMissing () {
		int goalRest = HDGlobal.LevelConfig.Objective.getGoalRest(new GoalDescriptor(elementType));
		return goalRest < 0 || (goalRest > 0 && this.Elements.Count() < goalRest);
	}

	public IElement Spawn (CellRC rc, float chance) {
		return !this.CanSpawn(rc, chance) ? null : this.createElement();
	}

	/// <summary>
	/// Creates an element without any of the spawn checks.
	/// </summary>
	public IElement Spawn()	{
		return this.createElement();
	}

	public virtual void clear ()
	{
	}

	public void setConcurrentLimit (int value) {
		this.concurrentLimit = value;
	}

	public int getConcurrentLimit () {
		return this.concurrentLimit;
	}

	public void setProbability (float value) {
		this.probability = value;
	}

	public float getProbability () {
		return this.probability;
	}

	protected override bool onRetain ()	{
		bool result = base.onRetain();
		// onRetain returns true by default, so retaining turns spawning off.
		this.SetSpawningEnabled(!result);
		return result;
	}

	protected override void onRelease () {
		this.SetSpawningEnabled();
		base.onRelease();
	}
}
