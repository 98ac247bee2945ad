/*
 * Runs the single-player level scene. On start it loads the current level's board, starts the
 * board, the game and the objectives, builds the objective icons, marks the level played and fades
 * in from black. BackToEditor returns to the editor when the editor is running. Otherwise it marks
 * the level complete, advances and unlocks the next one, saves, and fades to the map; on the first
 * completion it also credits collected level items to spell ingredients. Cheat-mode keys skip the
 * board or toggle the editor button.
 */
using DG.Tweening;
using UnityEngine;

public class Level : MonoBehaviour
{


    public GameObject
       btBackToEditor;

    // Use this for initialization
    void Start()
    {


        btBackToEditor.SetActive(BoardEditor.Running);


        BoardSaveLoad.Load(Main.main.player.SaveData.Level);
        Board.board.BoardCamera.enabled = false;
        Board.board.StartBoard();
        Board.board.StartGame();
        Board.board.Objectives.Start();
        LevelObjectives.instance.UpdateObjectives();

        Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Played = true;

        Main.main.FadeOutBlack();

    }

	public void OnDisable()
	{
		DOTween.KillAll();
	}

    // Update is called once per frame
    void Update()
    {

        if (Main.main.MainConfig.CheatMode)
        {
            if (Input.GetKeyDown("n"))
            {
                Board.board.Skip();
            }

            if (Input.GetKeyDown("d"))
            {
                btBackToEditor.SetActive(!btBackToEditor.activeSelf);
                // The build label follows the editor button's visibility.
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

        // Ingredients are credited only the first time a level is completed, so replays don't add
        // to them again.
        if (!Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed)
        {
            foreach (var LevelItem in Board.board.LevelItems.Items)
            {
                if (LevelItem.Qtde > 0)
                {
                    int Remain = LevelItem.Qtde;

                    // Overflow from a full ingredient is offered again. Qtde 5 into an ingredient
                    // needing 3 that already has 1 gives 6, caps at 3 and leaves Remain 3 for
                    // whatever GetSpellIngredient returns next. The loop ends when nothing
                    // overflows or no ingredient is returned.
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

                        if (sp != null)
                            Debug.Log(sp.Name + " Qtde: " + sp.QtdeFound + " +" + (LevelItem.Qtde - Remain) + " Remain for another spell " + Remain);
                    }

                }
            }


        }

        // Completion and the level step happen on replays too. UnlockedLevel is only raised, so
        // replaying an earlier level never lowers it.
        Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed = true;
        Main.main.player.SaveData.Level++;

        if (Main.main.player.SaveData.Level > Main.main.player.SaveData.UnlockedLevel)
        {
            Main.main.player.SaveData.UnlockedLevel = Main.main.player.SaveData.Level;
        }

        Main.main.Save();
        // The map is preloaded only after the fade to black finishes.
        Main.main.FadeInBlack(() =>
        {
            Loading.instance.PreFadeIn("map");
        });




    }

}
