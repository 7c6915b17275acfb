/*
 * Draws a title menu and a story slideshow with immediate-mode GUI, switching between them through
 * the stateOfProgram string. picturesVar[0] is the title image and picturesVar[1] the start
 * button, while story slides are indices 2 through 8. Previous on slide 2 returns to the menu, and
 * Next on slide 8 loads scene 1.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MainMenuScript : MonoBehaviour
{
    public void Awake ()
    {

    }

    public virtual void OnGUI () 
    {
        if ( stateOfProgram == "MainMenu" )
        {
            // The x is always 0, half the width minus half the width, so the title fills a
            // full-width strip 75 pixels high.
            GUI.DrawTexture(new Rect((Camera.main.pixelWidth/2)-(Camera.main.pixelWidth/2),0,Camera.main.pixelWidth,75), picturesVar[0], ScaleMode.ScaleToFit);
            if ( GUI.Button (new Rect((Camera.main.pixelWidth/2)-125,(Camera.main.pixelHeight/2),250,64), picturesVar[1]) )
            {
                stateOfProgram = "StoryStuff1";
            }
        }   

        if (  stateOfProgram == "Options" )
        {

        }

        if ( stateOfProgram == "StoryStuff1" )
        {
            // The slide rectangle is 1.4 times the screen height, and ScaleToFit keeps the image's
            // aspect within it.
            GUI.DrawTexture(new Rect((Camera.main.pixelWidth/2)-(Camera.main.pixelWidth/2),0,Camera.main.pixelWidth, Camera.main.pixelHeight*1.4f), picturesVar[storyIndex], ScaleMode.ScaleToFit);

            // Offsets scale half the screen size, so (1,1) puts the button's corner at the screen
            // centre and (2,2) at the bottom-right edge.
            if ( GUI.Button (new Rect((Camera.main.pixelWidth/2)*buttonOffsetOne.x,(Camera.main.pixelHeight/2)*buttonOffsetOne.y,100,30), "Previous") )
            {
                if ( storyIndex == 2)
                {
                    stateOfProgram = "MainMenu";
                }
                else
                {
                    storyIndex = storyIndex - 1;
                }
            }

            if ( GUI.Button (new Rect((Camera.main.pixelWidth/2)*buttonOffsetTwo.x,(Camera.main.pixelHeight/2)*buttonOffsetTwo.y,100,30), "Next") )
            {
                // storyIndex reaches 8, so picturesVar needs at least nine entries.
                if ( storyIndex == 8 )
                {
                    Application.LoadLevel(1);
                }
                else
                {
                    storyIndex = storyIndex + 1;
                }
            }
        }
    }
     
    private string stateOfProgram = "MainMenu";
    public Texture[] picturesVar;
    public Vector2 buttonOffsetOne;
    public Vector2 buttonOffsetTwo;
    private int storyIndex = 2;
}
