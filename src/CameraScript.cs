/*
 * Runs the player camera. While health is positive it copies the position and rotation of the
 * object in the static cameraObj, and once health reaches zero it sinks to the ground and respawns
 * the player at the nearest enabled respawn point. It also draws the HUD and a pause menu driven
 * by the stateOfProgram string, whose values Play, Paused, Controls and Picture Size select which
 * screen OnGUI draws. Other scripts call ChangeHealth and ChangeTarget, and because cameraObj is
 * static, readers such as the bullet script share the one current target.
 */
using System;
using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances. ChangeTarget sets it, and AndroidBulletScript reads it as the
    /// object bullets aim at.
    /// </summary>
    public static GameObject cameraObj;
    public string insideText;
    public string stateOfProgram;
    public bool toggleTerrainDetail;
    public int xSpacingForOptions;
    public int ySpacingForOptions;
    public int xPlacement;
    public int yPlacement;
    public AudioClip audioButton;
    public Font textFont;
    public int testVar;
    public string[] testArray;
    public int fontSizeVar;
    GUIStyle guiStyleVar;
    public Texture healthHUD;
    public int healthVar;
    public int widthOfButtons;
    public GameObject playerObj;
    public GameObject overlayObj;
    /// <summary>
    /// Refreshed to Time.time every frame while alive, so after death it holds the moment health
    /// dropped and times the respawn delay.
    /// </summary>
    float deathCounter;
    object tempComp;
    object tempObj;
    RaycastHit hit;
    /// <summary>
    /// Index from the pause menu toolbar (0 Easy, 1 Normal, 2 Hard), which makes ChangeHealth
    /// divide by 3, 2 or 1.
    /// </summary>
    int stateOfDifficulty;
    public Texture targetHUD;
    public Vector2 targetOffsetValue;

    public CameraScript()
    {
        stateOfProgram = "Play";
        toggleTerrainDetail = true;
        guiStyleVar = new GUIStyle();
        stateOfDifficulty = 1;
    }

    public virtual void Awake()
    {
        Screen.lockCursor = true;
    }

    public virtual void Update()
    {
        if (healthVar <= 0)
        {
            // Casts 100 units down to find the ground, and the camera then sinks toward a point
            // 0.5 above it at 0.1 units per frame.
            Physics.Raycast(transform.position, -Vector3.up, out hit, 100);
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, hit.point.y + 0.5f, transform.position.z), 0.1f);
            // MoveTowards lands exactly on its target once within 0.1, so this equality can hold.
            // Respawn comes 3 s after death if the camera has landed, or after 5 s regardless.
            if ((transform.position.y == hit.point.y + 0.5f && Mathf.Abs(deathCounter - Time.time) > 3) || Mathf.Abs(deathCounter - Time.time) > 5)
            {
                var respawnObjs = GameObject.FindGameObjectsWithTag("Respawn");
                // Only respawn points within 100000 units can be chosen, and because the test uses
                // >=, a tie goes to the later object in the array.
                float distance = 100000;
                GameObject closestRespawn = null;
                for (var i = 0; i < respawnObjs.Length; i++)
                {
                    if (distance >= Vector3.Distance(respawnObjs[i].transform.position, transform.position))
                    {
                        tempComp = respawnObjs[i].GetComponent("RespawnScript");
                        // Points whose RespawnScript has enabledVar false are skipped, even when
                        // closer.
                        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(tempComp, "enabledVar"), true))
                        {
                            closestRespawn = respawnObjs[i];
                            distance = Vector3.Distance(respawnObjs[i].transform.position, transform.position);
                        }
                    }
                }
                if (closestRespawn != null)
                {
                    tempComp = closestRespawn.GetComponent("RespawnScript");
                    Instantiate(playerObj, (Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(tempComp, "respawnPoint"), "transform"), "position"), (Quaternion)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(tempComp, "respawnPoint"), "transform"), "rotation"));
                    // The overlay object carries a TriggerStoryTextScript, set up here to show a
                    // one-line centred message across the screen width for 5 seconds.
                    tempObj = Instantiate(overlayObj, transform.position, transform.rotation);
                    tempComp = UnityRuntimeServices.Invoke(tempObj, "GetComponent", new object[] { "TriggerStoryTextScript" }, typeof(MonoBehaviour));
                    RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
                    RuntimeServices.SetProperty(tempComp, "defaultToMiddle", true);
                    RuntimeServices.SetSlice(tempComp, "textMessageText", new object[] { 0, "You have been Respawned at the nearest Respawn Point" });
                    RuntimeServices.SetProperty(tempComp, "textMessagePosition", new Vector2(0, 0));
                    RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
                    RuntimeServices.SetProperty(tempComp, "textMessageTime", 5);
                    RuntimeServices.SetProperty(tempComp, "textMessageHowManyTimes", 1);
                }
                // Health resets even when no enabled respawn point was found, so the camera goes
                // back to following cameraObj.
                healthVar = 100;
            }
        }
        if (healthVar > 0)
        {
            deathCounter = Time.time;
            // Both the transform and the rigidbody are moved to the target so the physics body
            // stays in step with the camera.
            transform.position = cameraObj.transform.position;
            transform.rotation = cameraObj.transform.rotation;
            GetComponent<Rigidbody>().MovePosition(cameraObj.transform.position);
            GetComponent<Rigidbody>().MoveRotation(cameraObj.transform.rotation);
        }
        if (Input.GetButtonDown("Pause"))
        {
            stateOfProgram = "Paused";
            // A time scale of 0 halts physics and time-based updates, while OnGUI still runs, so
            // the menu stays usable.
            Time.timeScale = 0.0f;
            AudioListener.pause = true;
        }
    }

    public virtual void ChangeHealth(int number)
    {
        // Any loss of health flashes damage overlay icon 0 for half a second, before difficulty
        // scaling is applied.
        if (number < 0)
        {
            tempObj = Instantiate(overlayObj, transform.position, transform.rotation);
            tempComp = UnityRuntimeServices.Invoke(tempObj, "GetComponent", new object[] { "TriggerStoryTextScript" }, typeof(MonoBehaviour));
            RuntimeServices.SetProperty(tempComp, "isDamageObjVar", true);
            RuntimeServices.SetProperty(tempComp, "overlayIconIndex", 0);
            RuntimeServices.SetProperty(tempComp, "overlayIconPosition", new Vector2(0, 0));
            RuntimeServices.SetProperty(tempComp, "overlayIconTime", 0.5f);
        }
        // number / 3 is integer division done before rounding: -10 becomes -3 on Easy, -5 on
        // Normal and -10 on Hard, and healing is scaled the same way.
        if (stateOfDifficulty == 0) number = Mathf.CeilToInt(number / 3);
        if (stateOfDifficulty == 1) number = Mathf.CeilToInt(number / 2);
        if (stateOfDifficulty == 2) number = Mathf.CeilToInt(number / 1);
        healthVar = healthVar + number;
    }

    public virtual void ChangeTarget(GameObject cam)
    {
        cameraObj = cam;
    }

    public virtual void OnGUI()
    {
        if (RuntimeServices.EqualityOperator(stateOfProgram, "Play"))
        {
            GUI.Label(new Rect(0, camera.pixelHeight - 66, 66, 66), healthHUD);
            // Mathf.Max shows 0 instead of negative health.
            GUI.Label(new Rect(64, camera.pixelHeight - 53, 300, 75), Mathf.Max(0, healthVar) + string.Empty, guiStyleVar);
            if (!Screen.lockCursor)
            {
                Screen.lockCursor = true;
            }
        }
        if (RuntimeServices.EqualityOperator(stateOfProgram, "Paused"))
        {
            GUI.Box(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), "Project Apocalypse: Pause Menu Screen");
            // Menu rows sit at n * ySpacingForOptions + yPlacement in one column offset by
            // xPlacement from the screen centre, and this button is row 0.
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, 0 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Return To Game"))
            {
                stateOfProgram = "Play";
                Time.timeScale = 1.0f;
                // Resets the physics step to 0.02 s to match the restored time scale of 1.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
                AudioListener.pause = false;
                Screen.lockCursor = true;
            }
            GUI.Box(new Rect(camera.pixelWidth / 2 - xPlacement, 1 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Volume Control: " + Mathf.RoundToInt(AudioListener.volume * 100));
            AudioListener.volume = GUI.HorizontalSlider(new Rect(camera.pixelWidth / 2 - xPlacement, 2 * ySpacingForOptions + yPlacement, widthOfButtons, 30), AudioListener.volume, 0, 1);
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, 3 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Controls"))
            {
                stateOfProgram = "Controls";
                audio.clip = audioButton;
                audio.Play();
            }
            // The toolbar writes the chosen difficulty straight back each frame, so it applies
            // from the next ChangeHealth call.
            stateOfDifficulty = GUI.Toolbar(new Rect(camera.pixelWidth / 2 - xPlacement, 4 * ySpacingForOptions + yPlacement, widthOfButtons, 30), stateOfDifficulty, new string[] { "Easy", "Normal", "Hard" });
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, 5 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Back to Main Menu"))
            {
                // Time and audio restart, or the next level would begin paused.
                Time.timeScale = 1.0f;
                AudioListener.pause = false;
                Application.LoadLevel(0);
            }
        }
        if (RuntimeServices.EqualityOperator(stateOfProgram, "Controls"))
        {
            GUI.Box(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), "Project Apocalypse: Controls Menu Screen");
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, -2 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Return To Previous Menu"))
            {
                stateOfProgram = "Paused";
                audio.clip = audioButton;
                audio.Play();
            }
            var testInt = 0;
            // Each line of testArray gets one box. Row index testInt - 1 starts the list one row
            // above yPlacement, just below the return button at row -2.
            foreach (string controlLine in testArray)
            {
                GUI.Box(new Rect(camera.pixelWidth / 2 - xPlacement, (testInt - 1) * ySpacingForOptions + yPlacement, widthOfButtons, 30), testArray[testInt]);
                testInt++;
            }
        }
        if (RuntimeServices.EqualityOperator(stateOfProgram, "Picture Size"))
        {
            GUI.Box(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), "Project Apocalypse: Adjust Picture Size Menu Screen");
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, -1 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Return To Previous Menu"))
            {
                stateOfProgram = "Paused";
            }
            // Switches to a 1000 by 600 window and logs the camera's pixel size.
            if (GUI.Button(new Rect(camera.pixelWidth / 2 - xPlacement, 0 * ySpacingForOptions + yPlacement, widthOfButtons, 30), "Set To 1000 X 600")) { Screen.SetResolution(1000, 600, false); print(camera.pixelWidth + "   " + camera.pixelHeight); }
        }
        // This footer box shows on every menu screen but not during play.
        if (stateOfProgram != "Play")
            GUI.Box(new Rect(camera.pixelWidth / 2 - 200, camera.pixelHeight - 35, 400, 30), "Having Fun? Go to RalbeZa.com for more action!");
    }

    public virtual void Main()
    {
        // Sets up the style used by the health number in the HUD.
        guiStyleVar.font = textFont;
        guiStyleVar.normal.textColor = Color.white;
        guiStyleVar.fontSize = fontSizeVar;
    }
}
