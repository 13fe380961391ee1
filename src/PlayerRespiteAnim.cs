using UnityEngine;

public class PlayerRespiteAnim : MonoBehaviour {

	private string[] _anims = new string[2];

	void Start () {

		_anims[0] = "PlayerReadBook0";
		_anims[1] = "PlayerReadBook1";

	}

	void Update () {

		// Queues a random reading animation once the current one has ended, so the queue holds
		// at most one.
		if(!animation.isPlaying)
			animation.CrossFadeQueued(_anims[Random.Range(0, 2)], 0.1f, QueueMode.CompleteOthers);

	}

}
