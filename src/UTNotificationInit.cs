using UnityEngine;

public class UTNotificationInit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Runs once per component; a second instance would initialize the shared manager again.
        UTNotifications.Manager.Instance.Initialize(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
