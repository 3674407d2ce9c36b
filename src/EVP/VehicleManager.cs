using UnityEngine;

namespace EVP {
/// <summary>
/// Sits on Controller. The pause button stops the run and shows the pause menu; the next call (the
/// resume button, through UIManager.OnResumeClick) goes on at normal speed and hides it.
/// </summary>
public class VehicleManager : MonoBehaviour {

    public void OnPauseClick() {
        bool pause = Time.timeScale > 0f;
        Time.timeScale = pause ? 0f : 1f;
        if (pause)
            UIManager.Instance.ShowPauseMenu();
        else
            UIManager.Instance.HidePauseMenu();
    }

}

}
