/*
 * Relays life regeneration from Player to observers: Tick stores the life count and clock and
 * notifies with START. Stop resets and calls Player.IncreaseLife, which ends in another Tick, so
 * observers see START again.
 */
using System;

public sealed class PlayerLifeTimer : ObservationSubject
{
	public enum State
	{
		COMPLETE = 0,
		START = 1,
	}

	private State state;
	private int currentLife;
	private DateTime time;

	public PlayerLifeTimer()
	{
		state = State.COMPLETE;
		currentLife = 0;
	}

	[Inject]
	public Player player { get; set; }

	public int GetLife()
	{
		return currentLife;
	}

	public void Tick(int life, DateTime dt)
	{
		currentLife = life;
		time = dt;
		state = State.START;
		Notify();
	}

	public DateTime GetTime()
	{
		return time;
	}

	public State GetState()
	{
		return state;
	}

	public void Stop()
	{
		currentLife = 0;
		state = State.COMPLETE;
		player.IncreaseLife();
	}
}
