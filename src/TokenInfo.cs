using System;

[Serializable]
public class TokenInfo
{
    public TipoToken TipoToken;
    public bool PodeCair;
    public string TokenSprite = string.Empty;

    /// <summary>
    /// A plain token (and a level item, drawn by its ItemSprite) keeps no sprite name, so
    /// Token.TrocaTipo picks one of the level's tokens. Rock, gate, imp and ice stay put.
    /// </summary>
    public void Configure(TipoToken _tipo)
    {
        TipoToken = _tipo;
        PodeCair = _tipo != TipoToken.Rock && _tipo != TipoToken.Gate && _tipo != TipoToken.Imp && _tipo != TipoToken.Ice;
        switch (_tipo)
        {
            case TipoToken.Rock: TokenSprite = "rock_01"; break;
            case TipoToken.Gate: TokenSprite = "gate"; break;
            case TipoToken.Imp: TokenSprite = "imp"; break;
            case TipoToken.Ice: TokenSprite = "ice_obs_01"; break;
            case TipoToken.PowerUp01: TokenSprite = "onboard_powerup_01"; break;
            case TipoToken.PowerUp02: TokenSprite = "onboard_powerup_02"; break;
            case TipoToken.PowerUp03A: TokenSprite = "onboard_powerup_03a"; break;
            case TipoToken.PowerUp03B: TokenSprite = "onboard_powerup_03b"; break;
            case TipoToken.PowerUp04: TokenSprite = "onboard_powerup_04"; break;
            default: TokenSprite = string.Empty; break;
        }
    }
}
