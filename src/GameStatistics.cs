/*
 * Holds one shared set of run values through a static singleton; GetInstance ignores its argument,
 * and DestroyInstance makes the next call build fresh defaults.
 */
using UnityEngine;

public class GameStatistics {

	private static GameStatistics instance;
	public int gameState;
	public int level;
	public int endType; //0 = refuel, 1 = repair, 2 = timed out, 3 = finish line
	public bool indicateLevel;
	public int score;
	public int arcadeLevelCount = 1;
	
	private GameStatistics() {
	}
	
	public static GameStatistics GetInstance(string name) {
		if (instance == null) {
			instance = new GameStatistics();
		}
		
		return instance;
	}
	
	public static void DestroyInstance() {
		instance = null;
	}
}
