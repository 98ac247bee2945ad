/*
 * Runs the level scene in its two-player form. It loads the current level with the extra flag set,
 * shifts the board sideways to suit the layout, starts the board, game and objectives, builds the
 * objective icons and marks the level played, with no fade from black. BackToEditor goes back to
 * the editor when it is running. Otherwise it records completion, credits level items to spell
 * ingredients on a first completion, moves on to and unlocks the next level, saves, and loads the
 * map directly.
 */
using DG.Tweening;
using UnityEngine;

public class Level2Players : MonoBehaviour {


    public
        GameObject
        btBackToEditor;


	// Use this for initialization
	void Start () {

        btBackToEditor.SetActive(BoardEditor.Running);


        BoardSaveLoad.Load(Main.main.player.SaveData.Level, true);
        Board.board.BoardCamera.enabled = false;
        // Board x becomes -530 when the level info marks two players and -320 otherwise; y and z
        // are kept.
        Board.board.transform.localPosition = new Vector3(Board.board.Info.TwoPlayer ? -530 : -320, Board.board.transform.localPosition.y, Board.board.transform.localPosition.z);
        Board.board.StartBoard();
        Board.board.StartGame();
        Board.board.Objectives.Start();
        LevelObjectives.instance.UpdateObjectives();

        Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Played = true;

    }
	
	// Update is called once per frame
	void Update () {

        if (Main.main.MainConfig.CheatMode)
        {
            if (Input.GetKeyDown("n"))
            {
                Board.board.Skip();
            }

            if (Input.GetKeyDown("d"))
            {
                btBackToEditor.SetActive(!btBackToEditor.activeSelf);
                // The build label is shown or hidden together with the editor button.
                Main.main.MainConfig.BuildVersion.gameObject.SetActive(btBackToEditor.activeSelf);
            }

                
        }
		
	}



	public void BackToEditor()
	{
		if (BoardEditor.Running)
		{
			Application.LoadLevel("editor");
			return;
		}

		// Items are credited only if the level wasn't already completed.
		if (!Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed)
		{
            foreach (var LevelItem in Board.board.LevelItems.Items)
            {
                if (LevelItem.Qtde > 0)
                {
                    int Remain = LevelItem.Qtde;

                    // Anything above an ingredient's Qtde is taken back into Remain and offered
                    // again. With 4 items, a need of 2 and none found, QtdeFound caps at 2 and 2
                    // remain for the next lookup. The loop stops when no ingredient comes back or
                    // nothing overflows.
                    while (Remain > 0)
                    {
                        SpellIngredient sp = Main.main.player.SaveData.GetSpellIngredient(LevelItem.Item);
                        if (sp != null)
                        {
                            sp.QtdeFound += Remain;
                            if (sp.QtdeFound > sp.Qtde)
                            {
                                Remain = sp.QtdeFound - sp.Qtde;
                                sp.QtdeFound = sp.Qtde;
                            }
                            else
                                Remain = 0;
                        }
                        else
                            Remain = 0;

                        if(sp != null)
                        Debug.Log(sp.Name + " Qtde: " + sp.QtdeFound + " +" + (LevelItem.Qtde - Remain) + " Remain for another spell " + Remain);
                    }

                }
            }


		}

		Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed = true;
		Main.main.player.SaveData.Level++;

		// UnlockedLevel only grows, so finishing an earlier level again leaves later unlocks in
		// place.
		if (Main.main.player.SaveData.Level > Main.main.player.SaveData.UnlockedLevel)
		{
			Main.main.player.SaveData.UnlockedLevel = Main.main.player.SaveData.Level;
		}

		Main.main.Save();
		Loading.instance.LoadLevel("map");

	}
}
