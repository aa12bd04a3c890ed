// Stand-in for UnityEngine's Terrain and TerrainData (plain: detail layers and alphamaps held in arrays indexed [y, x]).
namespace UnityEngine {
	public class Terrain : Component {
		public TerrainData terrainData;
	}

	public class TerrainData : Object {
		int detail_res, alpha_res, alpha_layers;
		int[][,] details;
		float[,,] alphas;
		public Vector3 size;

		public TerrainData (int detailResolution, int alphamapResolution, int detailLayers, int alphamapLayers, Vector3 size) {
			detail_res = detailResolution;
			alpha_res = alphamapResolution;
			alpha_layers = alphamapLayers;
			this.size = size;
			details = new int[detailLayers][,];
			for (int i = 0; i < detailLayers; i++) details[i] = new int[detailResolution, detailResolution];
			alphas = new float[alphamapResolution, alphamapResolution, alphamapLayers];
			if (alphamapLayers > 0)
				for (int y = 0; y < alphamapResolution; y++)
					for (int x = 0; x < alphamapResolution; x++) alphas[y, x, 0] = 1f;
		}

		public int detailWidth { get { return detail_res; } }
		public int detailHeight { get { return detail_res; } }
		public int alphamapWidth { get { return alpha_res; } }
		public int alphamapHeight { get { return alpha_res; } }

		public int[,] GetDetailLayer (int xBase, int yBase, int width, int height, int layer) {
			int[,] d = details[layer], r = new int[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) r[y, x] = d[yBase + y, xBase + x];
			return r;
		}
		public void SetDetailLayer (int xBase, int yBase, int layer, int[,] map) {
			int[,] d = details[layer];
			for (int y = 0; y < map.GetLength(0); y++)
				for (int x = 0; x < map.GetLength(1); x++) d[yBase + y, xBase + x] = map[y, x];
		}
		public float[,,] GetAlphamaps (int x, int y, int width, int height) {
			float[,,] r = new float[height, width, alpha_layers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < alpha_layers; l++) r[j, i, l] = alphas[y + j, x + i, l];
			return r;
		}
		public void SetAlphamaps (int x, int y, float[,,] map) {
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int l = 0; l < map.GetLength(2); l++) alphas[y + j, x + i, l] = map[j, i, l];
		}
	}
}
