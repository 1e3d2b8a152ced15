using UnityEngine;

namespace Coma
{
	/**
	 * @brief Shaders.cs// 사용하는 쉐이더 등록용
	 */
	public class Shaders : MonoBehaviour
	{
		public Shader[] UNITY;
		public Shader[] CMM;
		public Shader[] T4M;
		public Shader[] NGUI;
		public Shader[] FX;
	}
}
