/*
 * Builds a radial chart from a DataSet: CreateGraph replaces the container's children with one
 * filled Image per point, sized by value over total and rotated to follow the sections before it.
 * AnimateGraph then grows each section's fill from 0 to its target over a given time on fixed
 * updates, shaped by animationCurve. DrawGraph runs CreateGraph alone, or both in order when given
 * a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RadialGraph : MonoBehaviour
{
    /*** Public ***/
    public Transform graphContainer;
    public Image graphSectionPrefab;

    public AnimationCurve animationCurve;

    private void Awake()
    {
        // Falls back to this transform, so the sections become children of the graph object
        // itself.
        if (graphContainer == null)
        {
            graphContainer = this.transform;
        }
    }

    private void Start()
    {

    }

    public void DrawGraph(DataSet set, float animationTime)
    {
        CreateGraph(set);

        AnimateGraph(animationTime, set);
    }

    public void DrawGraph(DataSet set)
    {
        CreateGraph(set);

    }

    public void CreateGraph(DataSet dataset)
    {
        Debug.Log("Creating a graph of elements: " + dataset.points.Count);
        // An empty set returns before clearing, so any previous graph stays on screen.
        if (dataset.points.Count <= 0)
        {
            Debug.Log("Dataset is empty... ");
            return;
        }

        for (int i = 0; i < graphContainer.childCount; i++)
        {
            // Destroy is deferred, so childCount and the index i stay valid for the whole loop.
            Destroy(graphContainer.GetChild(i).gameObject);
        }

        float currentStartAngle = 0;

        for (int i = 0; i < dataset.points.Count; i++)
        {
            Image graph = Instantiate(graphSectionPrefab, graphContainer.transform.position, Quaternion.identity, graphContainer);
            graph.color = dataset.points[i].displayColor;
            // With values 1 and 3 and total 4, the first section fills 0.25 and the second 0.75.
            graph.fillAmount = (dataset.points[i].value / dataset.total);
            // Each section is turned by the summed angle of those before it: with the values
            // above, the second is rotated to -90 degrees.
            graph.transform.localEulerAngles = new Vector3(0, 0, -currentStartAngle);

            currentStartAngle += (dataset.points[i].value / dataset.total) * 360;
        }

        
    }

    public void AnimateGraph(float animTime, DataSet set)
    {       
        // Relies on CreateGraph having just added the sections, since the routine addresses the
        // last set.points.Count children of the container.
        StartCoroutine(AnimateRoutine(animTime,set));
    }

    IEnumerator AnimateRoutine(float animTime, DataSet set)
    {
        // Targets are computed once when the routine starts.
        float[] targetFillAmounts = new float[set.points.Count];

        for (int i = 0; i < targetFillAmounts.Length; i++)
        {
            targetFillAmounts[i] = set.points[i].value / set.total;
        }

        float innerLerpTime = 0;

        // With animTime zero or less the loop is skipped and the sections jump straight to their
        // targets below.
        while (innerLerpTime < animTime)
        {
            for (int i = 0; i < set.points.Count; i++)
            {
                // The curve is sampled at normalized time, 0 at start and approaching 1 at
                // animTime. The sections are the last children: the old ones leave at frame end.
                graphContainer.transform.GetChild(graphContainer.childCount - set.points.Count + i).GetComponent<Image>().fillAmount = Mathf.Lerp(0,targetFillAmounts[i],animationCurve.Evaluate(innerLerpTime / animTime));
            }

            yield return new WaitForFixedUpdate();
            // Time advances by one fixed step per pass: with animTime 1 and a step of 0.02 the
            // loop runs about 50 times.
            innerLerpTime += Time.fixedDeltaTime;
        }

        // The loop stops short of normalized time 1, so the sections end at their targets here.
        for (int i = 0; i < set.points.Count; i++)
        {
            graphContainer.transform.GetChild(graphContainer.childCount - set.points.Count + i).GetComponent<Image>().fillAmount = targetFillAmounts[i];
        }
    }
}
