/*
 * Drives a minimap radar: each frame it shifts the background opposite to the player's world X/Z
 * position and turns the player mark to match the player's heading. Each tracked world object gets
 * a UI mark parented to the background at the same scaled and offset X/Z. Marks beyond the radar
 * radius are pinned to its rim. AddNew and Remove keep the list and the marks in step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Map : MonoBehaviour {

    private static Map _instance;
    public static Map Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Map>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Kx and Ky scale world X and Z into map units, and Dx and Dy are added after scaling.
    /// </summary>
    public float Kx; //  радар  
    public float Ky;
    public float Dx;
    public float Dy;

    public float RadarSqrRadius;
    public float CircleRadarRadius;

    public Transform Player; //движется карта, а не метка на игроке
    public RectTransform PlayersMark; //поворачивается
    public RectTransform BackGround; // смещается

    [Header("Prefab")]
    public GameObject objOnMap;

    [Header("Objects")]
    public List<ObjectOnTheMap> objectsOnTheMap;
    private ObjectOnTheMap objectOnTheMap;
    
    [System.Serializable]
    public class ObjectOnTheMap
    {
        public GameObject MapGO;
        public RectTransform MapTr;
        public GameObject WorldGO;
        public Transform WorldTr;
    }

    int i;
    public void AddNew(GameObject _worldGO, Sprite _sprite)
    {
        ObjectOnTheMap ui = new ObjectOnTheMap();
        ui.WorldGO = _worldGO;
        ui.WorldTr = _worldGO.transform;
        ui.MapGO = Instantiate(objOnMap);
        ui.MapTr = ui.MapGO.GetComponent<RectTransform>();

        ui.MapTr.SetParent(BackGround.transform);
        ui.MapGO.GetComponent<Image>().sprite = _sprite;
        objectsOnTheMap.Add(ui);
    }

    public void Remove(GameObject _worldGO)
    {
        // Stops after the first match by pushing i past the end, so only one entry for that world
        // object is removed.
        for (i = 0; i < objectsOnTheMap.Count; i++)
        {
            if (objectsOnTheMap[i].WorldGO == _worldGO)
            {
                Destroy(objectsOnTheMap[i].MapGO);
                objectsOnTheMap.RemoveAt(i);
                i = objectsOnTheMap.Count + 10;
            }
        }
    }

    void Start ()
    {
        Player = GameController.Instance.TowTruck.transform;
    }
	
	void Update ()
    {
        BackGround.anchoredPosition = new Vector2(Player.position.x * -Kx - Dx, Player.position.z * -Ky - Dy);
        PlayersMark.transform.eulerAngles = new Vector3(0, 0, -Player.eulerAngles.y);

        for (i = 0; i < objectsOnTheMap.Count; i++)
        {
            objectOnTheMap = objectsOnTheMap[i];
            objectOnTheMap.MapTr.anchoredPosition = new Vector2(objectOnTheMap.WorldTr.position.x * Kx + Dx, objectOnTheMap.WorldTr.position.z * Ky + Dy);

            // Adding the two positions cancels the background shift and leaves the mark's offset
            // from the player. For example, with K=1, D=0, the player at x=0 and an object at
            // x=100, the sum is (100,0). If RadarSqrRadius is 2500, the mark moves to the rim at
            // CircleRadarRadius along (1,0).
            if(Vector3.SqrMagnitude(BackGround.anchoredPosition + objectOnTheMap.MapTr.anchoredPosition) > RadarSqrRadius)
                objectOnTheMap.MapTr.anchoredPosition = -BackGround.anchoredPosition + CircleRadarRadius * (BackGround.anchoredPosition + objectOnTheMap.MapTr.anchoredPosition).normalized;
                
        }




    }
    
    
}
