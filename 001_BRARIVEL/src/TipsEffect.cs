/*
 * Lays text out as vertical columns of per-character labels that fly in after random delays.
 * Setting text only flags a rebuild, and the next Update calls CreateLabel. CreateLabel places
 * characters top to bottom and columns right to left, handles ruby tags, and starts one coroutine
 * per character. Each coroutine clones Label after its delay, adds it to m_list and tweens it in,
 * and RemoveLabel destroys that list on the next rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TipsEffect : UIBase {
	public GameObject Label;
	public float DelayMin;
	public float DelayMax = 3.0f;
	public float DurationMin = 1.0f;
	public float DurationMax = 3.0f;
	public float SpacingX = 32;
	public float SpacingY = 32;
	/// <summary>
	/// Maximum characters per column before wrapping; zero turns wrapping off.
	/// </summary>
	public int LineCount;
	public bool IsCentering;
	public EffectType Type;

	private bool m_bUpdate;
	private string m_text;
	private List<GameObject> m_list;
	private UILabel m_label;
	private Vector3 m_defaultPosition;
	public string text {
		set {
			m_bUpdate = true;
			m_text = value;
		}
	}
	void Awake() {
		m_label = Label.GetComponent<UILabel>();
		m_defaultPosition = this.transform.localPosition;
	}
	void Update() {
		if (!m_bUpdate) {
			return;
		}
		m_bUpdate = false;
		// create from spacingX
		CreateLabel(m_text);
	}

	public void CreateLabel(string text) {
		// Characters still waiting on their delay are not yet in m_list, so stopping the
		// coroutines is what keeps them from appearing.
		StopAllCoroutines();
		
		RemoveLabel();
		m_list = new List<GameObject>();
		
		float xline = 0;
		float yline = 0;
		int lineCount = 0;
		var rubyText = "";
		float sx = 0;
		float sy = 0;
		for (int i = 0; i < text.Length; ++i) {
			var c = text[i];
			if (c == '\n') {
				// A newline starts the next column one SpacingX to the left, back at the top.
				xline -= SpacingX;
				yline = 0;
				lineCount = 0;
				continue;
			}
			if (c == '<') {
				// endIndex is the distance from '<' to '>', so tagText excludes '>' and i +=
				// endIndex leaves i on '>' for the loop to step past. Without a '>', the rest of
				// the text is dropped.
				int endIndex = text.Substring(i).IndexOf(">");
				if (endIndex == -1) {
					break;
				}
				var tagText = text.Substring(i, endIndex);
				if (tagText.IndexOf("<rubi=") != -1) {
					sx = xline;
					sy = yline;
					// For "<rubi=かな>" this keeps "かな", while sx and sy remember where the base
					// text starts.
					rubyText = tagText.Replace("<rubi=", "");
				}
				else
				if (tagText.IndexOf("</rubi") != -1) {
					// yline has already moved past the last base character, so yline + SpacingY is
					// that character's position and marks the end of the span the ruby is centred
					// on.
					CreateLabelRubi(rubyText, sx, sy, sx, yline + SpacingY);
				}
				i += endIndex;
				continue;
			}
			
			if (LineCount != 0) {
				// 句読点は除外
				if ((c != '。') &&
				    (c != '、') &&
				    (c != 'ゃ') &&
				    (c != 'ゅ') &&
				    (c != 'ょ')) {
					if (lineCount >= LineCount) {
						xline -= SpacingX;
						yline = 0;
						lineCount = 0;
					}
				}
			}
			
			switch (Type) {
			case EffectType.ZoomIn:
				StartCoroutine(CreateChar_ZoomIn(c, new Vector3(xline, yline), Vector3.one));
				break;
			case EffectType.ZoomOut:
				StartCoroutine(CreateChar_ZoomOut(c, new Vector3(xline, yline), Vector3.one));
				break;
			}
			yline -= SpacingY;
			lineCount++;
		}

		if (IsCentering == true) {
			// xline ends at the last column's offset, for example -64 for three columns at
			// SpacingX 32, so the block shifts right by 32 to centre it.
			this.transform.localPosition = m_defaultPosition - new Vector3(xline/2, 0);
		}
		else {
			this.transform.localPosition = m_defaultPosition;
		}

	}
	public void CreateLabelRubi(string text, float sx, float sy, float ex, float ey) {
		// fontSize is an integer, so w and h are integer halves; with fontSize 32 both are 16.
		var w = m_label.fontSize/2;
		var h = m_label.fontSize/2;
		// Ruby sits 1.5 w right of the base column and is centred on the base span. For a base
		// from y 0 to -64 with two ruby characters and h 16, the ruby runs from -24 to -40 around
		// the midpoint -32.
		float xline = (sx + ex)/2 + w + w/2;
		float yline = (sy + ey)/2 + (text.Length - 1) * h/2;
		for (int i = 0; i < text.Length; ++i) {
			var c = text[i];
			switch (Type) {
			case EffectType.ZoomIn:
				StartCoroutine(CreateChar_ZoomIn(c, new Vector3(xline, yline), new Vector3(0.5f, 0.5f, 1.0f)));
				break;
			case EffectType.ZoomOut:
				StartCoroutine(CreateChar_ZoomOut(c, new Vector3(xline, yline), new Vector3(0.5f, 0.5f, 1.0f)));
				break;
			}
			yline -= h;
		}
	}
	IEnumerator CreateChar_ZoomIn(char c, Vector3 pos, Vector3 sca) {
		var delay = GetRandomTime(DelayMin, DelayMax);
		yield return new WaitForSeconds(delay);
		
		GameObject obj = NGUITools.AddChild(gameObject, Label);
		UILabel label = obj.GetComponent<UILabel>();
		if (label == null) {
			yield break;
		}
		label.text = "" + c;
		
		var duration = GetRandomTime(DurationMin, DurationMax);

		// Starts at the template Label's position and travels to its slot while a random rotation
		// unwinds to identity.
		obj.transform.localPosition = Label.transform.localPosition;
		var tp = TweenPosition.Begin(obj, duration, pos);
		tp.ignoreTimeScale = false;
		tp.animationCurve = GetAnimationCurve();

		obj.transform.localScale = sca;
		obj.transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
		var tr = TweenRotation.Begin(obj, duration, Quaternion.identity);
		tr.ignoreTimeScale = false;
		tr.animationCurve = GetAnimationCurve();

		var ta = TweenAlpha.Begin(obj, duration, 1.0f);
		ta.ignoreTimeScale = false;
		ta.animationCurve = GetAnimationCurve();

		m_list.Add(obj);
	}
	IEnumerator CreateChar_ZoomOut(char c, Vector3 pos, Vector3 sca) {
		var delay = GetRandomTime(DelayMin, DelayMax);
		yield return new WaitForSeconds(delay);
		
		GameObject obj = NGUITools.AddChild(gameObject, Label);
		UILabel label = obj.GetComponent<UILabel>();
		if (label == null) {
			yield break;
		}
		label.text = "" + c;
		
		var duration = GetRandomTime(DurationMin, DurationMax);

		obj.transform.localPosition = pos;
		// Starts at four times size at its slot and shrinks to sca, which is full size for base
		// text and half size for ruby.
		obj.transform.localScale = new Vector3(4, 4, 4);
		var ts = TweenScale.Begin(obj, duration, sca);
		ts.ignoreTimeScale = false;
		ts.animationCurve = GetAnimationCurve();

		var ta = TweenAlpha.Begin(obj, duration, 1.0f);
		ta.ignoreTimeScale = false;
		ta.animationCurve = GetAnimationCurve();
		
		m_list.Add(obj);
	}
	private Vector3 GetPosition(int xline, int yline) {
		float px = -SpacingX * xline;
		float py = -SpacingY * yline;
		return new Vector3(px, py, 0);
	}
	public void RemoveLabel() {
		// m_list is null before the first build; destroyed entries are skipped, and the list is
		// dropped so that CreateLabel starts a fresh one.
		if (m_list == null) {
			return;
		}
		foreach (GameObject obj in m_list) {
			if (obj == null) {
				continue;
			}
			Destroy(obj);
		}
		m_list = null;
	}
	private float DegreesToTan(float degrees) {
		return Mathf.Tan(DegreesToRadians(degrees));
	}
	private float DegreesToRadians(float degrees) {
		return degrees * Mathf.PI / 180;
	}
	private AnimationCurve GetAnimationCurve(){
		var dc = new Keyframe[2];
		// Out tangent tan 60° (about 1.73) starts steep and in tangent tan 10° (about 0.18)
		// flattens the end, easing from 0 to 1.
		dc [0] = new Keyframe (0f, 0, 0, DegreesToTan (60));
		dc [1] = new Keyframe (1f, 1f, DegreesToTan (10), 0); 
		return new AnimationCurve (dc);
	}
	private float GetRandomTime(float min, float max) {
		// Range on ints yields 0 to 9999, so the result lies in [min, max) in steps of (max -
		// min)/10000; with min 0, max 3 and a draw of 5000 it gives 1.5.
		return Random.Range(0, 10000) * (max - min) / 10000 + min;
	}
	public enum EffectType {
		ZoomIn,
		ZoomOut,
	}
}
