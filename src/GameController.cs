/*
 * On start, spawns the saved car choice, index 0 if none saved, then hides the loading UI.
 */
using UnityEngine;

public class GameController: MonoBehaviour
{
	[SerializeField]
	public bool isGameRunning;
	public GameObject[] CarPrefabs;
	public void Start()
	{
		Instantiate(CarPrefabs[PlayerPrefs.GetInt("SelectedCar:", 0)], new Vector3(0f, 1.1f, -222f), Quaternion.identity);
		UIManager.Instance.HideLoading();
	}

}
