/*
 * Fills the second majin data row from a DemonData. It shows the attack, counter and sight scores
 * with their plus and minus labels hidden, the aim text, and one marker per attack-range cell.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_02 : MajinData_ListItem
{
    public GameObject AttackAreaRoot = null;
    public GameObject[] PartsRoot;

    public void Init(DemonData demon)
    {
        GetScript<UILabel>("Lab_attack/score_plus").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_attack/score_mins").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_attack/score").text = demon.Power.ToString();

        GetScript<UILabel>("Lab_counter/score_plus").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_counter/score_mins").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_counter/score").text = demon.Counter.ToString();

        GetScript<UILabel>("Lab_sight/score_plus").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_sight/score_mins").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_sight/score").text = demon.Aim.ToString();

        GetScript<UILabel>("PGM_aim_text").text = demon.AimText;

        foreach (var node in demon.AttackRange)
        {
            GameObject obj = InstantiatePrefab(AttackAreaRoot, "MajinData_ListItem_AttackArea");
            // Cells sit on a 24-unit grid with columns to the right and rows downward: column 2,
            // row 1 goes to (48, -24).
            obj.transform.localPosition = new Vector3(node.column * 24, -node.row * 24, 0);
        }

    }
}
