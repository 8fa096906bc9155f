// Stand-in for DOTween's Ease and RotateMode enums (the members this game names, plus DOTween's default OutQuad), written for this project.
namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InExpo,
		OutExpo,
		OutCirc,
		InBack,
		OutBack,
		InOutBack,
		OutQuad
	}

	public enum RotateMode
	{
		FastBeyond360
	}
}
