/*
 * Places pooled food, on the master client only, by walking the food container's children in turn.
 * Each one is moved to a random spot and activated. Until the counter first wraps, no delay is
 * set, so every child is placed on consecutive physics steps. After that, one item moves every
 * spawnTimer seconds. SpawnFood creates the pool as scene objects far off the field.
 */
using UnityEngine;

public class FoodGeneration : Photon.MonoBehaviour{
    public float spawnTimer;
    public float maxFood;
    public GameObject foodContainer;
    float countdown;
    float randomX;
    float randomY;
    int counter;
    bool firstRotation;

    void Start(){
        countdown = 0.0f;
        counter = 0;
    }

    void FixedUpdate() {
        if (PhotonNetwork.isMasterClient) {
            if (Time.time > countdown) {
                // Wraps to the first child after the last one and marks the first pass as done.
                if (counter > foodContainer.transform.childCount - 1) {
                    firstRotation = true;
                    counter = 0;
                }
                // Integer Range excludes its upper bound, so the coordinates fall between -499 and
                // 498.
                randomX = Random.Range(-499, 499);
                randomY = Random.Range(-499, 499);
                if (firstRotation) {
                    countdown = Time.time + spawnTimer;
                }
                foodContainer.transform.GetChild(counter).gameObject.GetComponent<FoodFunctions>().FoodCoordinatesSetter(randomX, randomY);
                counter++;
            }
        }
    }

    public void SpawnFood() {
        // Starting at 1 creates maxFood - 1 items; for example, 100 gives 99.
        for (int i = 1; i < maxFood; i++) {
            PhotonNetwork.InstantiateSceneObject("Food", new Vector3(10000.0f, -10000.0f, 0), Quaternion.identity, 0, null);
        }
    }
}
