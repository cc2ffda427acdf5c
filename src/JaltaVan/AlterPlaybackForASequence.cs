/*
 * For the first five seconds, lowers the sequence's PlaybackRate by one per second of frame time.
 */
using UnityEngine;

namespace JaltaVan
{
	public class AlterPlaybackForASequence : MonoBehaviour 
	{
		public USSequencer sequence;
		private float runningTime;
		
		// Update is called once per frame
		void Update()
		{
			runningTime += Time.deltaTime;
			if(sequence == null || runningTime > 5.0f)
				return;
			
			sequence.PlaybackRate -= Time.deltaTime * 1.0f;		
		}
	}
}
