/*
 * Fills a chapter title card that has a chapter label, a section label and a title, each with a
 * blurred copy. SetParam first picks one of three child variants by EChapterType, activates it and
 * takes its TweenAlpha for IsDispChapter. It then rebinds the label fields to that variant before
 * writing the text, so the text goes to the variant being shown.
 */
using UnityEngine;

public class AdvChapter : MonoBehaviour
{
	public enum EChapterType
	{
		eNormal,
		eKurofuda,
		eSirofuda
	}

	public UILabel m_labChapter;

	public UILabel m_labSection;

	public CommonTalkLab m_labTitle;

	public UILabel m_labChapterBlur;

	public UILabel m_labSectionBlur;

	public CommonTalkLab m_labTitleBlur;

	public GameObject[] m_ChapterKurofuda;

	public GameObject[] m_ChapterSirofuda;

	public float m_iTitleOffset;

	private TweenAlpha m_alpha;

	private readonly string cST_DAI = "第";

	private readonly string cST_CHAPTER = "章";

	private readonly string cST_SECTION = "話";

	private static readonly string[] sc_chapterObjNames = new string[3]
	{
		"anime",
		"anime_black",
		"anime_white"
	};

	/// <summary>
	/// Valid only after SetParam, since m_alpha is set there.
	/// </summary>
	public bool IsDispChapter
	{
		get
		{
			return m_alpha.enabled;
		}
	}

	public void SetParam(int iChapter, int iSection, string stTitle, EChapterType type)
	{
		SetChapterType(type);
		// A chapter of 0 or less hides both chapter labels, and nothing here shows them again.
		if (iChapter > 0)
		{
			// Util.NumberToKanji turns the number into kanji, which is then wrapped in the fixed
			// prefix and suffix.
			string text = cST_DAI + Util.NumberToKanji(iChapter) + cST_CHAPTER;
			m_labChapter.text = text;
			m_labChapterBlur.text = text;
		}
		else
		{
			m_labChapter.gameObject.SetActive(false);
			m_labChapterBlur.gameObject.SetActive(false);
		}
		if (iSection > 0)
		{
			string text2 = cST_DAI + Util.NumberToKanji(iSection) + cST_SECTION;
			m_labSection.text = text2;
			m_labSectionBlur.text = text2;
		}
		else
		{
			m_labSection.gameObject.SetActive(false);
			m_labSectionBlur.gameObject.SetActive(false);
		}
		m_labTitle.SetTalkText(stTitle, true);
		Vector3 localPosition = m_labTitle.transform.localPosition;
		int num = m_labTitle.GetMainTalkFontSize() / 2;
		// Shifts the title left by half the font size plus m_iTitleOffset for each extra
		// character; for example, size 40, offset 20 and five characters give x = -(20 + 80) =
		// -100.
		localPosition.x = 0f - ((float)num + m_iTitleOffset * (float)(m_labTitle.GetTalkTextCount() - 1));
		m_labTitle.transform.localPosition = localPosition;
		m_labTitleBlur.SetTalkText(stTitle, true);
		m_labTitleBlur.transform.localPosition = localPosition;
	}

	private void SetChapterType(EChapterType type)
	{
		foreach (Transform item in base.gameObject.transform)
		{
			// Child names are matched by the enum value, so sc_chapterObjNames must keep the
			// enum's order.
			if (item.gameObject.name == sc_chapterObjNames[(int)type])
			{
				item.gameObject.SetActive(true);
				m_alpha = item.gameObject.GetComponent<TweenAlpha>();
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
		switch (type)
		{
		case EChapterType.eKurofuda:
		{
			int num = 0;
			// The Kurofuda array order is section, title, section blur, title blur. The chapter
			// labels keep their inspector values.
			m_labSection = m_ChapterKurofuda[num].GetComponent<UILabel>();
			num++;
			m_labTitle = m_ChapterKurofuda[num].GetComponent<CommonTalkLab>();
			num++;
			m_labSectionBlur = m_ChapterKurofuda[num].GetComponent<UILabel>();
			num++;
			m_labTitleBlur = m_ChapterKurofuda[num].GetComponent<CommonTalkLab>();
			break;
		}
		case EChapterType.eSirofuda:
		{
			int num = 0;
			// The Sirofuda array holds only the title and the title blur.
			m_labTitle = m_ChapterSirofuda[num].GetComponent<CommonTalkLab>();
			num++;
			m_labTitleBlur = m_ChapterSirofuda[num].GetComponent<CommonTalkLab>();
			break;
		}
		}
	}
}
