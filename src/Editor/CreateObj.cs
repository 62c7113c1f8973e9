/*
 * Tints every vertex color of checkObj's mesh according to the first set flag, checked in order:
 * block, enemy, item, events, goal. Enemies are black, or a very dark red when isHard is set. If
 * no flag is set, checkColor keeps its inspector value.
 */
using UnityEngine;

public class CreateObj : MonoBehaviour
{
    public GameObject checkObj;
    public bool isBlock = false;
    public bool isEnemy = false;
    public bool isItem = false;
    public bool isEvents = false;
    public bool isGoal = false;
    public bool isHard = false;

    public Color checkColor;

    void Awake()
    {
        if (isBlock)
        {
            checkColor = Color.magenta;
        }
        else if (isEnemy)
        {
            if (isHard)
            {
                checkColor = new Color(0.18f, 0, 0, 1);
            }
            else
            {
                checkColor = Color.black;
            }
        }
        else if (isItem)
        {
            checkColor = Color.yellow;
        }
        else if (isEvents)
        {
            checkColor = new Color(1, 0, 0, 0.5f);
        }
        else if (isGoal)
        {
            checkColor = new Color(0, 1, 0, 0.5f);
        }

        Mesh check;

        // The mesh property gives this filter its own mesh instance, so the recolor stays off the
        // shared asset.
        check = checkObj.GetComponent<MeshFilter>().mesh;
        check.normals = check.vertices;

        // The colors property returns a copy, so the array is edited and then assigned back. A
        // mesh with no vertex colors yields an empty array and nothing is tinted.
        Color[] tmp = check.colors;
        for (int i = 0; i < check.colors.Length; i++)
        {
            tmp[i] = checkColor;
        }

        check.colors = tmp;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
