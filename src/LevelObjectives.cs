/*
 * Builds the row of objective icons for the current board and keeps the list that other code
 * searches. UpdateObjectives adds an icon for each special board objective and each of five token
 * objectives with a positive count. It then counts the board tokens carrying each level item and
 * adds an icon for every item found. Each icon comes from a Resources prefab, is bound through
 * LevelObjective.Set, is parented under ObjectivesPanel and is recorded in Objectives. The lookups
 * then find an icon by its BoardObjective or credit a found level item.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectives : MonoBehaviour
{

    public static LevelObjectives instance;
    public GameObject
        ObjectivesPanel;

    public List<LevelObjective>
        Objectives = new List<LevelObjective>();

    // Use this for initialization
    void Awake()
    {
        instance = this;

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void UpdateObjectives()
    {

        // Icons are created in this order, which is also their order in Objectives and under
        // ObjectivesPanel.
        if (Board.board.Objectives.GoldTile.Qtde > 0) AddObjective("golden_tile", Board.board.Objectives.GoldTile);
        if (Board.board.Objectives.Gate.Qtde > 0) AddObjective("gate", Board.board.Objectives.Gate);
        if (Board.board.Objectives.Rock.Qtde > 0) AddObjective("rock_01", Board.board.Objectives.Rock);
        if (Board.board.Objectives.Web.Qtde > 0) AddObjective("web", Board.board.Objectives.Web);
        if (Board.board.Objectives.Imp.Qtde > 0) AddObjective("imp", Board.board.Objectives.Imp);
        if (Board.board.Objectives.Metal.Qtde > 0) AddObjective("metal", Board.board.Objectives.Metal);


        // Token objectives use their own spriteId, while the special ones above pass fixed names.
        if (Board.board.Objectives.Token1.Qtde > 0) AddObjective(Board.board.Objectives.Token1.spriteId, Board.board.Objectives.Token1);
        if (Board.board.Objectives.Token2.Qtde > 0) AddObjective(Board.board.Objectives.Token2.spriteId, Board.board.Objectives.Token2);
        if (Board.board.Objectives.Token3.Qtde > 0) AddObjective(Board.board.Objectives.Token3.spriteId, Board.board.Objectives.Token3);
        if (Board.board.Objectives.Token4.Qtde > 0) AddObjective(Board.board.Objectives.Token4.spriteId, Board.board.Objectives.Token4);
        if (Board.board.Objectives.Token5.Qtde > 0) AddObjective(Board.board.Objectives.Token5.spriteId, Board.board.Objectives.Token5);

        foreach (var item in Board.board.LevelItems.Items)
        {
            foreach (var token in Board.board.LevelItemsList)
            {
                // Tokens are matched by sprite name against the item term. Qtde is incremented,
                // not reset, so it adds to whatever count the item already had.
                if (token.ItemSprite.sprite.name == item.Item)
                    item.Qtde++;
            }

            // Items with no matching token and no earlier count get no icon.
            if (item.Qtde > 0)
            {
                AddObjective(Board.board.LevelItemSprite(item.Item), item);
            }
        }

    }

    void AddObjective(Sprite sprite, BoardLevelItem boardLevelItem)
    {
        // Set runs before the icon moves under ObjectivesPanel, and the icon is then stored in
        // Objectives for the lookups below.
        GameObject Icon = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        Icon.transform.SetParent(transform);
        Icon.GetComponent<LevelObjective>().Set(sprite, boardLevelItem);
        Icon.transform.SetParent(ObjectivesPanel.transform);
        Objectives.Add(Icon.GetComponent<LevelObjective>());
    }

    void AddObjective(string spriteId, BoardObjective _objective)
    {
        GameObject Icon = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        Icon.transform.SetParent(transform);
        Icon.GetComponent<LevelObjective>().Set(spriteId, _objective);
        Icon.transform.SetParent(ObjectivesPanel.transform);
        Objectives.Add(Icon.GetComponent<LevelObjective>());

    }

    /// <summary>
    /// Returns the first icon bound to that exact BoardObjective instance, or null when none was
    /// added, for example when its Qtde was 0.
    /// </summary>
    public LevelObjective GetSpecialObjective(BoardObjective _qual)
    {
        for (int i = 0; i < Objectives.Count; i++)
        {
            LevelObjective levelObjective = Objectives[i];
            if (levelObjective.Objective == _qual)
            {
                return levelObjective;
            }

        }



        return null;
    }


    /// <summary>
    /// Every level-item icon whose Item matches gains one completion, and that icon's FixedUpdate
    /// then animates the lower remaining count. Names with no icon change nothing.
    /// </summary>
    public void LevelItemFound(string Item)
    {
        for (int i = 0; i < Objectives.Count; i++)
        {
            LevelObjective levelObjective = Objectives[i];
            if (levelObjective.ObjectiveType == ObjectiveType.LevelItem)
            {
                if (levelObjective.ObjectiveItem.Item == Item)
                    levelObjective.ObjectiveItem.QtdeCompleted++;
            }

        }

    }
}
