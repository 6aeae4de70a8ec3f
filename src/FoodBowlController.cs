using UnityEngine;

// The map's food bowl, where the master spawns the AI alphas (AnimalManager.SpawnAlphas)
public class FoodBowlController : MonoBehaviour {
}
