// Stand-in for the Energy Bar Toolkit asset: it keeps the values it is given and draws nothing.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueMax;
	public int valueCurrent;
	
	public void SetValueMax(int value)
	{
		valueMax = value;
	}
	
	public void SetValueCurrent(int value)
	{
		valueCurrent = value;
	}
}

namespace EnergyBarToolkit
{
	public class FilledRenderer3D : MonoBehaviour
	{
		public Color textureBarColor;
	}
}
