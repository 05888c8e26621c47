using UnityEngine;

namespace MinecraftMap
{
	// 地形修改器,挂在主相机上
	public class TerrainModifier : MonoBehaviour
	{
		/// <summary>
		/// A mask, so layer 8 is stored as 1 &lt;&lt; 8 (256).
		/// </summary>
		public int groundLayer; // 地形层遮罩
		public float maxDist;   // 最远操作距离
		public Inventory inv;   // 绑定的背包
	}
}
