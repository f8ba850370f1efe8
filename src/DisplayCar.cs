/*
 * Keeps one instance that displays a copy of a given vehicle prefab. NewCar clones the prefab
 * under the instance at sibling index 2, moves its Vehicle child to the origin, hides the shadow
 * and tints the body and three wheels white. It then calls Flash.Show and plays DisplayCarIn.
 */
using UnityEngine;

public class DisplayCar : MonoBehaviour
{
    static DisplayCar instance;
    GameObject vehicle;
    Animation anim;

    private void Awake()
    {
        // Any later copy destroys its whole GameObject, so the static calls use the first
        // instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // NewCar plays this animation, so it needs Start to have run first.
        anim = instance.GetComponent<Animation>();
    }

    public static void NewCar(GameObject vehicle)
    {
        // Each call replaces the stored reference, so DestroyVehicle removes only the latest copy.
        instance.vehicle = Instantiate(vehicle, instance.transform);
        instance.vehicle.transform.SetSiblingIndex(2);
        instance.vehicle.transform.Find("Vehicle").transform.position = new Vector2(0, 0);
        instance.vehicle.transform.Find("Square-Shadow").gameObject.SetActive(false);
        instance.vehicle.transform.Find("Vehicle").Find("Body").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        instance.vehicle.transform.Find("Vehicle").Find("Wheel LB").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        instance.vehicle.transform.Find("Vehicle").Find("Wheel RB").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        instance.vehicle.transform.Find("Vehicle").Find("Wheel RF").GetComponent<UnityEngine.UI.Image>().color = Color.white;

        Flash.Show();
        instance.anim.Play("DisplayCarIn");
    }

    public void DisplayCarOut()
    {
        instance.anim.Play("DisplayCarOut");
    }

    public void DestroyVehicle()
    {
        Destroy(vehicle);
    }
}
