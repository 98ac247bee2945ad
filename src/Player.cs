/*
 * Wraps a player's save data with progress helpers; only the named constructor seeds the spell
 * list, so the parameterless one leaves it empty.
 */
using UnityEngine;
[System.Serializable]
public class Player
{

    public int Ending = 0;
    public PlayerSaveData SaveData = new PlayerSaveData();


    public Player()
    {
    }
    public Player(string _name)
    {
        SaveData.Name = _name;
        SaveData.CreateSpells();
    }
    void Start()
    {

    }

    public void Update()
    {

    }
    public void NextLevel()
    {
        SaveData.Level++;
        // Unlocked level only ever grows, so replaying an earlier level doesn't lock later ones.
        if (SaveData.Level > SaveData.UnlockedLevel)
            SaveData.UnlockedLevel = SaveData.Level;
    }
    /// <summary>
    /// Returns the stored entry for a power-up, or creates, appends and returns a new locked one,
    /// so repeated calls share one object.
    /// </summary>
    public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp)
    {
        foreach (PowerUpSave p in SaveData.PowerUp)
        {
            if (p.PowerUp == powerUp)
            {
                return p;
            }
        }
        PowerUpSave newPowerUp= new PowerUpSave();
        newPowerUp.PowerUp = powerUp;

        SaveData.PowerUp.Add(newPowerUp);

        return newPowerUp;
    }


}
