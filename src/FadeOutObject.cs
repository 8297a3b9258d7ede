/*
 * Fades the material alpha of each non-excluded child renderer with a _Color property to zero
 * after a delay, running one coroutine per renderer. StartFade stores start alphas by child array
 * index, and Reset reuses that index to restore them, so both assume the children keep their
 * order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeOutObject : MonoBehaviour {
	[SerializeField] float fadeDelay = 3;
	[SerializeField] float fadeTime = 2;
	[SerializeField] bool startOnAwake = true;
	[SerializeField] bool autoReset = true;

	[SerializeField] bool selfDestruct = false;

	[SerializeField] List<Renderer> excludeList;

	float[] startAlphas;

	public delegate void EventHandler();
	public event EventHandler OnFadeComplete;

	// Use this for initialization
	void Start () {
		if(startOnAwake) StartFade();
	}

	public void StartFade(){
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		startAlphas = new float[rs.Length];
		for(int i = 0; i < rs.Length; i++){
			Renderer r = rs[i];
			if(r.material.HasProperty ("_Color") 
			   && (excludeList.Count == 0 || !excludeList.Contains(r))){
				startAlphas[i] = r.material.color.a;
				StartCoroutine(fadeOut(r, i));
			}
		}
	}

	public void Reset(){
		if(startAlphas == null) return;
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		for(int i = 0; i < rs.Length && i < startAlphas.Length; i++){
			if(excludeList != null && excludeList.Contains(rs[i])) continue;
			Material m = rs[i].material;
			if(m.HasProperty ("_Color")){
				Color c = m.color;
				m.color = new Color(c.r, c.g, c.b, startAlphas[i]);
			}
		}
	}

	IEnumerator fadeOut(Renderer r, int index){
		yield return new WaitForSeconds(fadeDelay);
		Material mat = r.material;
		float alpha = startAlphas[index];
		if(fadeTime > 0f){
			Color c = mat.color;
			
			// t advances by this frame's share of fadeTime: with fadeTime 2 and 0.02 s frames it
			// gains 0.01 per frame, so the fade takes about 100 frames.
			for(float t = 0f; t <= 1f; t += Time.deltaTime / fadeTime){
				mat.color = new Color(c.r, c.g, c.b, Mathf.Lerp (alpha, 0f, t));
				yield return 0;
			}
		}
		// Each renderer's coroutine reaches this line, so the event fires once for every faded
		// renderer.
		if(OnFadeComplete != null) OnFadeComplete();
		if(autoReset) Reset();
		if(selfDestruct) Destroy(gameObject);
	}
}
