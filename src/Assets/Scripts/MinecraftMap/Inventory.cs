using UnityEngine;

namespace MinecraftMap
{
	// 背包,由DlgMinecraft挂在背包界面上并交给TerrainModifier
	public class Inventory : MonoBehaviour
	{
	}
}
