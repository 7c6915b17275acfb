/*
 * A story and feedback trigger whose inspector flags choose its behaviour, and more than one can
 * be set. A damage overlay draws a full-screen texture for overlayIconTime after Awake and then
 * destroys the object. Quick text shows one box for textMessageTime after Awake, plays its sound
 * on Start, and then destroys itself. A text message shows up to four stacked boxes each time the
 * camera enters the trigger, up to textMessageHowManyTimes entries. timerVar is the start time
 * shared by every one of these timed displays.
 */
using UnityEngine;

[System.Serializable]
public class TriggerStoryTextScript : MonoBehaviour {
	 /// <summary>
	 /// Start time of the current display. It is set in Awake and reset on each accepted trigger
	 /// entry.
	 /// </summary>
	 private float timerVar;
	 public bool isDamageObjVar;
	 public Texture2D[] overlayIconTexture;
	 public int overlayIconIndex;
	 public Vector2 overlayIconPosition;
	 public float overlayIconTime;
	 public bool textMessageObjVar;
	 public bool quickTextObj;
	 public bool defaultToMiddle;
	 public string[] textMessageText;
	 public Font textMessageFont;
	 public int textMessageFontSize;
	 public Vector2 textMessagePosition;
	 public Vector2 textMessageSize;
	 public float textMessageTime;
	 public int textMessageHowManyTimes;
	 private int textMessageCounter=0;
	 public bool achievementObjVar;
	 public Texture2D[] achievementTexture;
	 public int achievementIndex;
	 public Vector2 achievementPosition;
	 public float achievementTime;
	 public bool playSound;
	 public AudioClip[] soundFX;
	 public int soundIndex;
	 private int playedSound = 0;
	 public float timeToMoveIn;
	 public bool timerBool;
	 public float timeToRemainOnScreen;
	 public string[] theText;
	 /// <summary>
	 /// Set to 1 while a trigger message is on screen. OnGUI clears it when the time runs out,
	 /// which lets a later entry show the message again.
	 /// </summary>
	 private int enabledVar; 
	
	
	public virtual void Awake () {
		timerVar=Time.time;
	}
	
	public virtual void Start () {
		// playedSound stops the quick-text sound from being started a second time.
		if(quickTextObj && playSound && playedSound == 0){
			audio.clip=soundFX[soundIndex];
			audio.Play();
			playedSound=1;
		}
	}
	
	public virtual void OnGUI () {
		if(isDamageObjVar){
			// The overlay takes its size from the camera's pixel size, but its top-left corner
			// comes from overlayIconPosition.
			if(Mathf.Abs(Time.time - timerVar)<overlayIconTime){
				GUI.DrawTexture( new Rect(overlayIconPosition.x, overlayIconPosition.y, Camera.main.pixelWidth,Camera.main.pixelHeight),overlayIconTexture[overlayIconIndex] );
			}
			else{
				Destroy(this.gameObject);
			}
		}
		if(quickTextObj){
			if(Mathf.Abs(Time.time - timerVar)<textMessageTime){
				GUI.Box( new Rect(textMessagePosition.x, textMessagePosition.y, textMessageSize.x, textMessageSize.y),textMessageText[0]);
			}
			else{
				Destroy(this.gameObject);
			}
		}
		if(textMessageObjVar && enabledVar == 1){	
			if(defaultToMiddle){
				// Only the width is stretched to the camera width. The box keeps
				// textMessagePosition.x as its left edge.
				textMessageSize.x = Camera.main.pixelWidth;
			}	
			if(Mathf.Abs(Time.time - timerVar)<textMessageTime){
				// Element 0 is always drawn, so textMessageText needs at least one entry.
				GUI.Box( new Rect(textMessagePosition.x, textMessagePosition.y, textMessageSize.x, textMessageSize.y),textMessageText[0]);
				// Extra lines stack downward in steps of textMessageSize.y. With y 50 and height
				// 30, the rows sit at 50, 80, 110 and 140. Empty or missing entries are skipped.
				if(textMessageText.Length > 1 && textMessageText[1]!=string.Empty){
					GUI.Box( new Rect(textMessagePosition.x, textMessagePosition.y + textMessageSize.y, textMessageSize.x, textMessageSize.y ),textMessageText[1]);
				}
				if(textMessageText.Length > 2 && textMessageText[2]!=string.Empty){
					GUI.Box( new Rect(textMessagePosition.x, textMessagePosition.y + textMessageSize.y*2, textMessageSize.x, textMessageSize.y ),textMessageText[2]);
				}
				if(textMessageText.Length > 3 && textMessageText[3]!=string.Empty){
					GUI.Box( new Rect(textMessagePosition.x, textMessagePosition.y + textMessageSize.y*3, textMessageSize.x, textMessageSize.y),textMessageText[3]);
				}	
			}
			else{
				enabledVar = 0;
			}
		}
		if(achievementObjVar){
		
		}
	}
	
	public virtual void OnTriggerEnter ( Collider other  )  {
		// Entries count only for the camera, and only while no message is already showing.
		if(other.tag == "MainCamera" && enabledVar!= 1 && textMessageObjVar){
			// With textMessageHowManyTimes 2, the first two entries show the text and the third
			// destroys the object.
			textMessageCounter++;
			if(textMessageCounter <= textMessageHowManyTimes){
				enabledVar = 1;
				timerVar = Time.time;
				if(playSound && playedSound==0 ){
					audio.clip = soundFX[soundIndex];
					audio.Play();
				}
			}
			else{
				//destroy
				Destroy(this.gameObject);
			}
		}
	}
	
	public virtual void OnTriggerExit ( Collider other  )  {
		if(other.tag == "MainCamera"){
			
		}
	}
	
	public virtual void Main () {
	}
	
}
