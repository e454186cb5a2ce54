/*
 * Keeps seven child models ("ren" to "ren (6)") in a horizontal ring that scrolls with the parent.
 * Start places them 3.5 units apart from x = 0.6 and derives the wrap bounds from the count. Each
 * frame, Update moves any model that passed a bound next to its ring neighbour on the other side.
 * It then scales each model by its distance from world x = 0. ModelMove tweens the parent by whole
 * steps with DOTween and snaps it back onto the step grid when the tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BgModelMove : MonoBehaviour
{

    public static BgModelMove Instance;

    List<GameObject> bgModelList;
    /// <summary>
    /// minShift and maxShift are world-x bounds that Start computes from the model count and
    /// spacing. They hold -10.5 and 10.5 for the seven models.
    /// </summary>
    float minShift = 0;//集合最小的边界
    float maxShift = 0;
    GameObject bgModel0;
    GameObject bgModel1;
    GameObject bgModel2;
    GameObject bgModel3;
    GameObject bgModel4;
    GameObject bgModel5;
    GameObject bgModel6;
    //模型间横向间距
    float itemHorizontalSpace = 3.5f;
    //间距偏移（调整第一个模型的出现时机）
    float itemHorizontalSpaceOffset = 0.6f;
    //模型改变比例的最大距离
    float maxScaleDistance = 15;

    void OnEnable()
    {
        Instance = this;
    }

    void OnDisable()
    {
        Instance = null;
    }

    // Use this for initialization
    void Start()
    {
        bgModelList = new List<GameObject>();
        bgModel0 = transform.Find("ren").gameObject;
        bgModel1 = transform.Find("ren (1)").gameObject;
        bgModel2 = transform.Find("ren (2)").gameObject;
        bgModel3 = transform.Find("ren (3)").gameObject;
        bgModel4 = transform.Find("ren (4)").gameObject;
        bgModel5 = transform.Find("ren (5)").gameObject;
        bgModel6 = transform.Find("ren (6)").gameObject;
        bgModelList.Add(bgModel0);
        bgModelList.Add(bgModel1);
        bgModelList.Add(bgModel2);
        bgModelList.Add(bgModel3);
        bgModelList.Add(bgModel4);
        bgModelList.Add(bgModel5);
        bgModelList.Add(bgModel6);

        for (int i = 0; i < bgModelList.Count; i++)
        {
            bgModelList[i].transform.position = new Vector3(i * itemHorizontalSpace + itemHorizontalSpaceOffset, 0, 3.6f);
        }
        if (bgModelList.Count % 2 == 0)
        {
            // Unary minus binds before the division, so for seven models -7 / 2 truncates to -3,
            // giving -10.5. With an even count such as 6, the range is -10.5 to 7, one spacing
            // short on the right.
            minShift = -bgModelList.Count / 2 * itemHorizontalSpace;
            maxShift = (bgModelList.Count / 2 - 1) * itemHorizontalSpace;
        }
        else
        {
            minShift = -bgModelList.Count / 2 * itemHorizontalSpace;
            maxShift = bgModelList.Count / 2 * itemHorizontalSpace;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < bgModelList.Count; i++)
        {
            //模型出界判定
            if (bgModelList[i].transform.position.x < minShift)
            {
                // A model that left on the left is placed one spacing right of its previous list
                // neighbour, wrapping from index 0 to the last. This keeps the list order as the
                // ring order.
                int index = i == 0 ? bgModelList.Count - 1 : i - 1;
                bgModelList[i].transform.position = new Vector3(bgModelList[index].transform.position.x + itemHorizontalSpace, bgModelList[i].transform.position.y, bgModelList[i].transform.position.z);
            }
            else if (bgModelList[i].transform.position.x > maxShift)
            {
                // A model that left on the right is placed one spacing left of its next list
                // neighbour, wrapping from the last index back to 0.
                int index = i == bgModelList.Count - 1 ? 0 : i + 1;
                bgModelList[i].transform.position = new Vector3(bgModelList[index].transform.position.x - itemHorizontalSpace, bgModelList[i].transform.position.y, bgModelList[i].transform.position.z);
            }
        }

        for (int i = 0; i < bgModelList.Count; i++)
        {
            //模型放大比例调整
            float distance = Mathf.Abs(bgModelList[i].transform.position.x);
            if (distance < maxScaleDistance)
            {
                // Scale falls linearly from 1 at x = 0 to 0 at 15 units away, so a model at x =
                // 7.5 gets 0.5. Models 15 or more units away keep whatever scale they last had.
                float itemScale = Mathf.Clamp(1.0f - distance / maxScaleDistance, 0, 1);
                bgModelList[i].transform.localScale = new Vector3(itemScale, itemScale, itemScale);
            }
        }
    }

    public void ModelMove(int moveSize)
    {
        // Moves the parent by moveSize steps of 3.5 over 0.5 seconds. A negative moveSize moves it
        // left.
        transform.DOMoveX(transform.position.x + moveSize * itemHorizontalSpace, 0.5f).OnComplete(() =>
        {
            //复位舍入（消除tween动作打断造成的位置偏移）
            transform.position = new Vector3((int)(transform.position.x / itemHorizontalSpace) * itemHorizontalSpace, transform.position.y, transform.position.z);
        });
    }
}
