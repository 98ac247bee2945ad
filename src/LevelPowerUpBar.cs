/*
 * Keeps one scene-wide bar that holds the level power-ups and, every frame, works out which board
 * tokens the active power-up would act on under the mouse. Update reads Board.board.TokenMouseOver
 * and fills TokensAfetados from the power-up's kind and saved level. The level grows the hit area
 * from one tile to a row of three and then a cross of five. Lightning instead picks a share of the
 * tokens that match the hovered one. GetPowerUp lets other components find a power-up entry by its
 * kind.
 */
using System;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using PathologicalGames;
using UnityEngine.UI;

///  <summary>
///  LevelPowerUpBar.
///  </summary>
public class LevelPowerUpBar : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it holds the last bar that woke; PowerUpUnlocked and Spider reach the bar
    /// through it.
    /// </summary>
    public static LevelPowerUpBar instance;

    /// <summary>
    /// While this is null, Update empties TokensAfetados and skips the target search.
    /// </summary>
    public LevelPowerUp ActivePowerUp;

    /// <summary>
    /// The hovered token the list was last built for; it changes only while a power-up is active,
    /// so the list is rebuilt only when the mouse reaches a different token.
    /// </summary>
    public Token TokenEmFoco;

    /// <summary>
    /// Tokens the active power-up would hit on the hovered tile, rebuilt from empty on each hover
    /// change.
    /// </summary>
    public List<Token> TokensAfetados = new List<Token>();
    
    

    /// <summary>
    /// Searched in order by GetPowerUp and walked by the cheat key.
    /// </summary>
    public List<LevelPowerUp> LevelPowerUpList=new List<LevelPowerUp>();

    public CanvasGroup Help;
    public TMPro.TextMeshProUGUI HelpDescription;
    void Awake() {
        instance = this;
    }
    void Start() {
       
    }

    void Update() {
        // Without an active power-up there is nothing to preview, so a list left from the last use
        // is dropped.
        if (!ActivePowerUp) {
            TokensAfetados.Clear();
        }
        // The cheat key U raises every power-up one level and wraps after 3: 1 goes to 2, 2 to 3,
        // and 3 becomes 4 and then 1, while 0 becomes 1. Each one is also unlocked and shown, and
        // ControlLevelUnlock runs after the level change.
        if (Main.main.MainConfig.CheatMode && Input.GetKeyDown(KeyCode.U)) {
            foreach (LevelPowerUp p in LevelPowerUpList) {
                p.PowerUpSave.Unlocked = true;
                p.PowerUpSave.Level++;
                if (p.PowerUpSave.Level > 3) {
                    p.PowerUpSave.Level = 1;
                }
                p.gameObject.SetActive(true);
                p.ControlLevelUnlock();
            }
        }
        // If the mouse is over nothing, TokenEmFoco becomes null and the list stays empty until
        // another token is hovered.
        if (Board.board.TokenMouseOver != TokenEmFoco && ActivePowerUp) {
            TokensAfetados.Clear();
            TokenEmFoco = Board.board.TokenMouseOver;
            if (TokenEmFoco) {
                switch (ActivePowerUp.PowerUp) {
                    case LevelPowerUps.Wand:
                        // Wand takes only plain tokens held by no obstacle; each neighbour must
                        // pass the same test, so a blocked or non-token tile is skipped without
                        // ending the pattern.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None) {
                            TokensAfetados.Add(TokenEmFoco);
                            // Level 2 adds the tiles one column left and right, for a row of up to
                            // three; a neighbour off the board comes back null and is skipped.
                            if (ActivePowerUp.PowerUpSave.Level >= 2) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.None) {
                                    TokensAfetados.Add(otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.None) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                            // Level 3 adds the tiles one row up and down, for a cross of up to
                            // five; the row-minus-one tile is inserted at the front, so the order
                            // is row above, centre, left, right, row below.
                            if (ActivePowerUp.PowerUpSave.Level >= 3) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.None) {
                                    TokensAfetados.Insert(0, otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.None) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                        }
                        break;

                    case LevelPowerUps.Torch:
                        // Torch uses the same shapes as Wand but only on plain tokens caught in a
                        // web.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.Web) {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.Web) {
                                    TokensAfetados.Add(otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.Web) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.Web) {
                                    TokensAfetados.Insert(0, otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Token && otherToken.PresoPattern == TabObstacle.Web) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                        }
                        break;
                    case LevelPowerUps.Stake:
                        // Stake uses the same shapes on Imp tiles, with no obstacle test.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Imp) {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Imp) {
                                    TokensAfetados.Add(otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Imp) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Imp) {
                                    TokensAfetados.Insert(0, otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                if (otherToken != null && otherToken.Info.TipoToken == TipoToken.Imp) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                        }
                        break;
                    // Whirlwind previews nothing, so its list stays empty.
                    case LevelPowerUps.Whirlwind:
                        break;
                    case LevelPowerUps.Hammer:
                        // Hammer uses the same shapes on Rock or Gate tiles.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Rock || TokenEmFoco.Info.TipoToken == TipoToken.Gate) {
                            TokensAfetados.Add(TokenEmFoco);
                            if (ActivePowerUp.PowerUpSave.Level >= 2) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && (otherToken.Info.TipoToken == TipoToken.Rock || otherToken.Info.TipoToken == TipoToken.Gate)) {
                                    TokensAfetados.Add(otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                if (otherToken != null && (otherToken.Info.TipoToken == TipoToken.Rock || otherToken.Info.TipoToken == TipoToken.Gate)) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                            if (ActivePowerUp.PowerUpSave.Level >= 3) {
                                Token otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                if (otherToken != null && (otherToken.Info.TipoToken == TipoToken.Rock || otherToken.Info.TipoToken == TipoToken.Gate)) {
                                    TokensAfetados.Insert(0, otherToken);
                                }
                                otherToken = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                if (otherToken != null && (otherToken.Info.TipoToken == TipoToken.Rock || otherToken.Info.TipoToken == TipoToken.Gate)) {
                                    TokensAfetados.Add(otherToken);
                                }
                            }
                        }
                        break;
                    case LevelPowerUps.Lightning:
                        // Lightning starts from a free plain token and gathers every free plain
                        // token on the board with the same TokenID, the hovered one included.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None) {
                            foreach (Token t in Board.board.TokenList) {
                                if (t != null && t.TokenID == TokenEmFoco.TokenID && t.Info.TipoToken == TipoToken.Token && t.PresoPattern == TabObstacle.None) {
                                    TokensAfetados.Add(t);
                                }
                            }
                            // The seed is Time.time cut to whole seconds, so a rebuild within the
                            // same second gets the same seed.
                            TokensAfetados.Shuffle(new System.Random((int) Time.time));
                            // After the shuffle, level 1 drops the first half rounded down and
                            // level 2 drops 30% rounded down; level 3 keeps all. With 9 matches,
                            // level 1 removes 4 and keeps 5, and level 2 removes 2 and keeps 7.
                            if (ActivePowerUp.PowerUpSave.Level == 1) {
                                TokensAfetados.RemoveRange(0, TokensAfetados.Count / 2);
                            } else if (ActivePowerUp.PowerUpSave.Level == 2) {
                                TokensAfetados.RemoveRange(0, (int) (TokensAfetados.Count * 0.3f));
                            }
                            // The trim may remove the hovered token, so it is added back at the
                            // end; with 9 matches at level 1 the list can then hold 6.
                            if (!TokensAfetados.Contains(TokenEmFoco)) {
                                TokensAfetados.Add(TokenEmFoco);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first entry of that kind, or null when there is none;
    /// PowerUpUnlocked uses the result without a null test.
    /// </summary>
    public LevelPowerUp GetPowerUp(LevelPowerUps powerup) {
        foreach (LevelPowerUp p in LevelPowerUpList) {
            if (p.PowerUp == powerup) {
                return p;
            }
        }
        return null;
    }
} 
