/*
 * Fills a static height map of 16x16-column chunks in a 5x5 block around the player, whose
 * position comes from the callback set by Init. CreateMap fills once with progress reports, and
 * Update repeats the fill each frame, so Init must run before either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinecraftMap
{
	// 地形生成器:在玩家周围5x5个区块里生成缺少的区块
	public class TerrainGenerator : MonoBehaviour
	{
		public const int ChunkSize = 16;

		public static Dictionary<(int x, int z), int[,]> chunks = new(); // 区块每列的地面高度

		private Func<Vector3> _playerPos;

		/// <summary>
		/// 保存获取玩家位置的回调
		/// </summary>
		public void Init(Func<Vector3> playerPos)
		{
			_playerPos = playerPos;
		}

		/// <summary>
		/// 生成地图,每个区块后报告进度,完成后回调
		/// </summary>
		public void CreateMap(Action<float> progress, Action complete)
		{
			FillChunks(progress);
			complete?.Invoke();
		}

		/// <summary>
		/// 每帧跟随玩家补齐区块
		/// </summary>
		private void Update()
		{
			FillChunks(null);
		}

		/// <summary>
		/// 补齐玩家周围缺少的区块
		/// </summary>
		private void FillChunks(Action<float> progress)
		{
			Vector3 pos = _playerPos();
			// Floor keeps negative positions in the right chunk. For example, x = -1 gives chunk
			// -1, where a plain cast would give 0. Chunk 1 spans x 16..31.
			int centerX = (int)Math.Floor(pos.x / ChunkSize), centerZ = (int)Math.Floor(pos.z / ChunkSize), done = 0;
			for (int x = centerX - 2; x <= centerX + 2; x++)
			{
				for (int z = centerZ - 2; z <= centerZ + 2; z++)
				{
					if (!chunks.ContainsKey((x, z)))
					{
						chunks[(x, z)] = CreateChunk(x * ChunkSize, z * ChunkSize);
					}
					// Counts all 25 cells, whether they already existed or not, so progress always
					// ends at 1.
					progress?.Invoke(++done / 25f);
				}
			}
		}

		/// <summary>
		/// 地面高度在30上下,低于出生点的34
		/// </summary>
		private static int[,] CreateChunk(int startX, int startZ)
		{
			int[,] heights = new int[ChunkSize, ChunkSize];
			for (int x = 0; x < ChunkSize; x++)
			{
				for (int z = 0; z < ChunkSize; z++)
				{
					// The two terms together lie within -4..4, and the cast truncates toward zero,
					// so heights stay within 26..34.
					heights[x, z] = 30 + (int)(2 * Math.Sin((startX + x) * 0.1) + 2 * Math.Cos((startZ + z) * 0.1));
				}
			}
			return heights;
		}
	}
}
