/*
 * Shows the turret total and briefly shows the kill count whenever a turret dies. OnEnable finds
 * TurretManager, subscribes, writes the total and shows the current count once; OnDisable
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurretManagerUI : MonoBehaviour
{
    [SerializeField]
    private Text killText;
    [SerializeField]
    private Text totalText;
    private TurretManager turretManager;

    void OnEnable()
    {
        turretManager = FindObjectOfType<TurretManager>();
        if (!turretManager)
        {
            return;
        }
        turretManager.OnTurretDeath += onTurretDeath;
        // The "00" format pads to two digits, so 7 becomes "07".
        totalText.text = turretManager.GetTurretCount().ToString("00");
        StartCoroutine(displayTurretKillCount());
    }
	
    private void onTurretDeath()
    {
        StartCoroutine(displayTurretKillCount());
    }

    private IEnumerator displayTurretKillCount()
    {
        if(killText)
        {
            killText.transform.parent.gameObject.SetActive(true);
            killText.text = turretManager.GetTurretKillCount().ToString("00");
            // Every death starts a new coroutine, and an older one still waiting hides the panel 3
            // seconds after its own start, which can be sooner than the newest display intends.
            yield return new WaitForSecondsUnscaled(3f);
            killText.transform.parent.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Compares the plain reference rather than Unity's overloaded null check, which treats
        // destroyed objects as null, so the handler is removed whenever a manager was found.
        if ((object)turretManager != null)
        {
            turretManager.OnTurretDeath -= onTurretDeath;
        }
    }
}
