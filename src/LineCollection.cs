/*
 * Keeps the visible lines for joints and springs. Each entry owns a LineRenderer copied from
 * LinePrefab and follows two anchor transforms. Update redraws every entry each frame. Once either
 * anchor has been destroyed, Update drops the entry and deletes its line and the other anchor.
 * Clear does the same for all entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineCollection : MonoBehaviour 
{
	public GameObject LinePrefab;
	public Material SpringMaterial;
	public Material JointMaterial;
	private List<JointModel> joints;
	
	public void Add(Transform start, Transform end, bool isSpring = false)
	{
		var model = new JointModel(LinePrefab, start, end, !isSpring ? JointMaterial : SpringMaterial, isSpring);
		joints.Add(model);
	}

	public void Clear()
	{
		foreach (var model in joints)
		{
			model.OnClear();
		}
		
		joints.Clear();
	}
	
	void Start()
	{
		joints = new List<JointModel>();
	}
	
	void Update()
	{
		// Walks backwards so that RemoveAt does not shift an unvisited entry into the current
		// index.
		for (int i = joints.Count - 1; i >= 0; i--)
		{
			var model = joints[i];
			if (!model.OnUpdate())
			{
				joints[i].OnClear();
				joints.RemoveAt(i);
			}
		}
	}
	
	struct JointModel
	{
		private Transform Start;
		private Transform End;
		private LineRenderer Line;
		private bool IsSpring;
		
		public JointModel(GameObject linePrefab, Transform start, Transform end, Material material, bool isSpring = false)
		{
			Start = start;
			End = end;
			IsSpring = isSpring;
			var lineObject = GameObject.Instantiate(linePrefab);
			Line = lineObject.GetComponent<LineRenderer>();
			Line.SetVertexCount(2);
			lineObject.GetComponent<Renderer>().material = material;
		}

		public bool OnUpdate()
		{
			// Unity's overloaded == reports a destroyed Transform as null, for example an anchor
			// whose parent body was destroyed.
			if (Start == null || End == null)
			{
				return false;
			}

			Line.SetPosition(0, Start.position);
			Line.SetPosition(1, End.position);

			return true;
		}

		public void OnClear()
		{
			if (Start != null)
			{
				GameObject.Destroy(Start.gameObject);
			}
			if (End != null)
			{
				GameObject.Destroy(End.gameObject);
			}

			GameObject.Destroy(Line.gameObject);
		}
	}
}
