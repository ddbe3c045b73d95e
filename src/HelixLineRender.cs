/*
 * A LineRenderer is drawn along a helix sampled from HelixLine.getHelixPos(t), with t running from
 * 0 to roundCount full turns. Over that same range, segmentCount socket objects are placed at
 * evenly spaced t values as children. Every t is shifted by socketMoveDeltaT, which grows with
 * camera rotation input, so the sockets slide along the line. Update recomputes the socket
 * positions every frame and writes them to the child transforms. attachToHelixSocket parents one
 * given transform under each socket.
 */
using System.Collections.Generic;
using UnityEngine;

public class TVectorPair
{
	public float t;
	public Vector3 pos;

	public TVectorPair(float _t, Vector3 _pos)
	{
		this.t = _t;
		this.pos = _pos;
	}
}


[ExecuteInEditMode]
[RequireComponent(typeof(LineRenderer))]
public class HelixLineRender : MonoBehaviour
{
	private List<Vector3> posList = new List<Vector3>();

	public List<Transform> socketObjList = new List<Transform>();
	private List<Transform> gameobjectsToAttach = new List<Transform>();

	public float socketSegmentLen = 0.1f;
	public int segmentCount = 14;
	public float roundCount = 2f;
	public float segmentLength = 0.01f;
	public float lineWidth = 0.1f;
	public float Radius = 0.46f;
	public float P = 0.09f;
	public float iconmoveSpeed = 0.003f;
	private HelixLine helix;

	private TVectorPair[] socketArray;
	public float socketMoveDeltaT = 0f;
	public Material linematerial;
	public float startOffset;

	/// <summary>
	/// 输入管理
	/// </summary>
	private InputManager inputManager;

	// Use this for initialization
	private void Awake()
	{
		// The array length is fixed here, and calculateSocketPos fills exactly segmentCount
		// entries into it.
		socketArray = new TVectorPair[segmentCount];
		createAll();
	}

	private void Start()
	{
		inputManager = FindObjectOfType<InputManager>();
		enableControlByInput();
		syncChildrenLayer();
	}

	private void TunningRadiusForMobile()
	{
		MyLog.log.DebugFormat("设备的分辨率{0},{1}", Screen.width, Screen.height);

		//这里目前只以ipad做为调节标准，根据实机测试和数据修改参数
		//1334 这是ipad的高度比例
		float hratio = 1334.0f / Screen.height;
		//这里按照比例system图标大小
		float wratio = (Screen.width * hratio) / 750;
		// Radius is scaled in place, so every call compounds. For example, 1536x2048 gives hratio
		// 0.651 and wratio 1.334, while 750x1334 gives 1.
		Radius *= wratio;
		//按照比例后重新生成图标
		createAll();
	}

	public void disableControlByInput()
	{
		Camera.main.gameObject.GetComponent<InputManager>().CameraRotateAction -= onCameraMove;
	}

	public void enableControlByInput()
	{
		Camera.main.gameObject.GetComponent<InputManager>().CameraRotateAction += onCameraMove;
	}

	/// <summary>
	/// 跟随相机移动
	/// </summary>
	private void onCameraMove()
	{
		// The offset is never wrapped here; calculateSocketPos folds it back into the helix range.
		// With m_Rx 10 it grows by 0.03.
		socketMoveDeltaT += inputManager.m_Rx * iconmoveSpeed;
	}

	private void createAll()
	{
		drawLine();
		calculateSocketPos();
		createSocketNode();
		syncChildrenLayer();
	}

	private void drawLine()
	{
		// The minimum step keeps the sampling loop finite; at the defaults, 4π/0.01 gives about
		// 1257 points.
		if (segmentLength < 0.01f)
		{
			segmentLength = 0.01f;
		}

		if (helix == null)
		{
			helix = new HelixLine();
		}
		helix.radius = Radius;
		helix.P = P;
		helix.startOffset = startOffset;

		LineRenderer linerender;
		if (this.GetComponent<LineRenderer>() != null)
		{
			linerender = this.gameObject.GetComponent<LineRenderer>();
		}
		else
		{
			linerender = this.gameObject.AddComponent<LineRenderer>();
		}

		setLineEffect(linerender);

		posList.Clear();
		for (float t = 0; t < roundCount * 2 * Mathf.PI; t += segmentLength)
		{
			posList.Add(helix.getHelixPos(t));
		}

		Debug.Log("螺旋线点的个数：" + posList.Count);
		linerender.positionCount = posList.Count;
		linerender.SetPositions(posList.ToArray());
	}

	private void setLineEffect(LineRenderer linerender)
	{
		linerender.material = linematerial;
		linerender.widthMultiplier = lineWidth;

		// Points stay in local space, so the line moves and rotates with this transform.
		linerender.useWorldSpace = false;

	}

	/// <summary>
	/// 计算挂载点位置
	/// </summary>
	private void calculateSocketPos()
	{
		if (socketArray == null)
		{
			return;
		}

		float fulllen = roundCount * 2 * Mathf.PI;
		// With 2 rounds and 14 sockets, fulllen is about 12.566 and the spacing is about 0.898.
		socketSegmentLen = fulllen / segmentCount;

		int j = 0;
		// The socket count bounds the loop, so float drift in t can neither drop the last socket
		// nor add one past the array's end.
		for (float t = 0; j < segmentCount; t += socketSegmentLen)
		{
			float nt = t + socketMoveDeltaT;
			if (nt > fulllen)
			{
				nt %= fulllen;
			}

			// C# % keeps the dividend's sign, hence the added fulllen: an nt of -1 becomes 11.566.
			if (nt < 0)
			{
				nt = nt % fulllen + fulllen;
			}
			socketArray[j] = new TVectorPair(nt, helix.getHelixPos(nt));
			j++;
		}
	}

	private void createSocketNode()
	{
		if (socketArray == null)
		{
			return;
		}

		// Only socket objects may be direct children; any other direct child changes the count and
		// forces the rebuild branch.
		int childcnt = this.transform.childCount;


		if (childcnt == 0)
		{
			// 创建新的
			Debug.Log("新创建空挂载点");
			socketObjList.Clear();
			int j = 0;
			foreach (TVectorPair t in socketArray)
			{
				GameObject socketobj = new GameObject("HelixSocket" + j);
				socketobj.transform.SetParent(this.transform, false);
				socketobj.transform.localPosition = t.pos;
				HelixSocketData hsd = socketobj.AddComponent<HelixSocketData>();
				hsd.T = t.t;
				j++;
				socketObjList.Add(socketobj.transform);
			}
		}
		else if (childcnt == socketArray.Length)
		{
			// 以创建的，只需要更新他们的位置
			for (int i = 0; i < childcnt; i++)
			{
				// Updating by child index assumes children keep the order in which they were
				// created from socketArray.
				this.transform.GetChild(i).transform.localPosition = socketArray[i].pos;
				this.transform.GetChild(i).GetComponent<HelixSocketData>().T = socketArray[i].t;
			}
		}
		else
		{
			Debug.Log("与既有个数不一致清空，从新创建");
			// 与既有个数不一样，清空，创建新的，并将达到的挂载继承下去
			socketObjList.Clear();
			// Old children are only destroyed 0.1 seconds later, so for that time they sit
			// alongside the new sockets.
			destroyAllChildren(this.transform);
			// 创建新的
			int j = 0;
			foreach (TVectorPair t in socketArray)
			{
				GameObject socketobj = new GameObject("HelixSocket" + j);
				socketobj.transform.SetParent(this.transform, false);
				socketobj.transform.localPosition = t.pos;
				HelixSocketData hsd = socketobj.AddComponent<HelixSocketData>();
				hsd.T = t.t;
				j++;
				socketObjList.Add(socketobj.transform);
			}
		}
	}


	private void syncChildrenLayer()
	{
		foreach (Transform t in socketObjList)
		{
			// Only the socket objects themselves take the layer; their children are not changed.
			t.gameObject.layer = this.gameObject.layer;
		}
	}

	private List<GameObject> destroyList = new List<GameObject>();
	private void destroyAllChildren(Transform node)
	{
		int cnt = node.childCount;
		destroyList.Clear();
		for (int i = 0; i < cnt; i++)
		{
			destroyList.Add(node.GetChild(i).gameObject);
		}
		Invoke("destroyTargetList", 0.1f);
	}

	private void destroyTargetList()
	{
		foreach (GameObject g in destroyList)
		{
			DestroyImmediate(g);
		}
		destroyList.Clear();
	}

	// Update is called once per frame
	private void Update()
	{
		calculateSocketPos();
		createSocketNode();
	}

	private void OnValidate()
	{
	}


	public void attachToHelixSocket(List<Transform> attachedList)
	{
		// On a count mismatch, nothing is attached and the previous attachment list is kept.
		if (attachedList.Count != socketObjList.Count)
		{
			MyLog.log.ErrorFormat("系统的3DUI数量与挂载点的数量不一致：{0},挂载点个数：{1}", attachedList.Count, socketArray.Length);
			return;
		}

		gameobjectsToAttach = attachedList;
		for (int i = 0; i < socketObjList.Count; i++)
		{
			// With worldPositionStays false, the zeroed local position survives reparenting, so
			// each item sits exactly on its socket.
			attachedList[i].localPosition = Vector3.zero;
			attachedList[i].SetParent(socketObjList[i], false);
		}
	}
}
