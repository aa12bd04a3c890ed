/*
 * Simulates crops and grass on a terrain by editing copies of its twenty detail layers and its
 * alphamap, then writing them back to the terrain on a timer. Callers pass world Bounds to Disc,
 * Plant, Spray, Harvest, Mow, Rake and Bale, which turn the bounds centre into detail or alphamap
 * cells and apply a per-cell rule. Update advances growth_time on growing cells and calls
 * GrowFoliage at each stage. foliage_type, growth_time, is_sprayed and detail_map together
 * describe a cell; PrepareForSave packs them into field_save_data, and DecodeSave or
 * OnDeserialized unpack it.
 */
using UnityEngine;

[DoNotSerializePublic]
public class FieldController : MonoBehaviour 
{	
	public GameObject LevelController;	
	public LevelController LCS;	
	
	/// <summary>
	/// One layer per stage, each indexed [z, x]: 0–3 growing corn, 4 ripe, 5 harvested; 6–8
	/// soybeans, 9 ripe, 10 harvested; 11–14 wheat, 15 ripe, 16 harvested; 17 grown grass, 18
	/// mowed, 19 raked row.
	/// </summary>
	public int[][,] detail_map = new int[20][,];
	
	public Terrain field_terrain;
	public TerrainData field_terrain_data;
	public int layer;
	public int count;
	public bool populate_field;
	public bool skipy;
	public bool skipx;
	
	public int detail_width;
	public int detail_height;	
		
	public float t_x_offset;
	public float t_z_offset;
	
	public int[,] map;
	/// <summary>
	/// 0 is empty, 1 corn, 2 soybeans, 3 wheat and 4 grass, matching the seed_type codes.
	/// </summary>
	public int[,] foliage_type;
	/// <summary>
	/// Weights indexed [z, x, layer]; layer 0 is the tilled look, 1 planted and 2 grass, as
	/// SetTextureType writes them.
	/// </summary>
	[SerializeThis]
	public float[,,] texture_map;
	/// <summary>
	/// Seconds spent on the current stage plus one. A value of 0 means not growing and Update skips
	/// the cell, which is why setters start the clock at 1.
	/// </summary>
	public float[,] growth_time;
	/// <summary>
	/// Set once per cell by SprayFoliage while the crop is still growing, and cleared only by
	/// RemoveFoliage. Harvest counts such cells twice.
	/// </summary>
	[SerializeThis]
	public bool[,] is_sprayed;
	
	public float growth_stage_time;
	public float field_update_time;
	
	public int detail_layer_frame;
	
	/// <summary>
	/// One float per detail cell, packing the stage and the growth time as described at
	/// PrepareForSave.
	/// </summary>
	[SerializeThis]
	public float[,] field_save_data;
	
	public Vector3 midpoint;
	public float radius;
	public bool vehicle_near;
	/// <summary>
	/// Multiplier on the extra cell margin that each tool adds around its bounds.
	/// </summary>
	public float tm = 1;
	
					
	// Use this for initialization
	void Start()
	{
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		
		field_terrain = GetComponent<Terrain>();
		field_terrain_data = field_terrain.terrainData;
		
		detail_width = field_terrain.terrainData.detailWidth;
		detail_height = field_terrain.terrainData.detailHeight;
		// The negated terrain position, so adding it to a world coordinate gives a position
		// relative to the terrain's corner.
		t_x_offset = transform.position.x * -1;
		t_z_offset = transform.position.z * -1;	
			
		foliage_type = new int[detail_width, detail_height];
		growth_time = new float[detail_width, detail_height];
		is_sprayed = new bool[detail_width, detail_height];
		field_save_data = new float[detail_width, detail_height];
		
		midpoint = new Vector3(transform.position.x + (field_terrain_data.size.x / 2), 0, transform.position.z + (field_terrain_data.size.z / 2));
		// A vehicle driven within 0.8 of the terrain's x size from its centre makes Update write
		// changes every half second.
		radius = field_terrain_data.size.x * 0.8f;
		
		if(populate_field)
		{
			// Every cell is marked as grass with growth_time 0, so Update never grows it; count
			// ends at width × height.
			map = field_terrain.terrainData.GetDetailLayer(0, 0, detail_width, detail_height, layer);        
			
			for(int y = 0; y < detail_height; y++)
			{
				for(int x = 0; x < detail_width; x++)
				{
					
					if(IsOdd(y))
					{
						map[x, y] = 1;
					}
					else
					{
						map[x, y] = 1;
					}
					foliage_type[x,y] = 4;
					
					count += map[x, y];
				}
			}
			
			if(populate_field)
			{
				field_terrain.terrainData.SetDetailLayer(0, 0, layer, map);
			}
		}	
	
	
		
		// The working copies are read after the optional fill so they include it, and every later
		// edit goes to these copies rather than to the terrain.
		for(int i = 0; i < detail_map.Length; i++)
		{
			detail_map[i] = field_terrain_data.GetDetailLayer(0, 0, detail_width, detail_height, i);
		}
		
		// The alphamap is copied the same way, and SetAlphamaps in Update writes it back.
		texture_map = field_terrain_data.GetAlphamaps(0, 0, field_terrain_data.alphamapWidth, field_terrain_data.alphamapHeight); 
	}
	
	
	
	public void Update()
	{	
		for(int y = 0; y < detail_width; y++)
		{
			for(int x = 0; x < detail_height; x++)
			{
				// Only typed cells with a running clock advance; GrowFoliage then either restarts
				// the clock at 1 or stops it at 0.
				if(foliage_type[x, y] != 0 && growth_time[x,y] > 0)
				{
					growth_time[x,y] += Time.deltaTime;
					
					if(growth_time[x,y] >= growth_stage_time)
					{
						GrowFoliage(x,y, foliage_type[x,y]);
					}
				}
			}
		}
		
		field_update_time += Time.deltaTime;
		
		// While a vehicle is near, the copies are written every 0.5 s. Otherwise the threshold is
		// redrawn each frame between 5 and 10 s, so a write lands in that window and never later
		// than 10 s.
		if((vehicle_near && field_update_time >= 0.5f) || 
		   (field_update_time >= UnityEngine.Random.Range(5f,10f)))
		{	
			// The growth speed is read only here, so a change in LevelController takes effect at
			// the next write.
			growth_stage_time = LCS.field_growth_speed;
			field_update_time = 0f;			
			
			for(int i = 0; i < detail_map.Length; i++)
			{
				field_terrain_data.SetDetailLayer(0, 0, i, detail_map[i]);
			}
		
			field_terrain_data.SetAlphamaps(0, 0, texture_map);
		}		
		
		
		if(LCS.vehicle_driving != null)
		{
			if(Mathf.Abs(Vector3.Distance(midpoint, LCS.vehicle_driving.transform.position)) < radius)
			{
				vehicle_near = true;
			}
			else
			{
				vehicle_near = false;
			}
		}
		else
		{
			vehicle_near = false;
		}
	}
	
	
	
	public bool IsOdd(int value)
	{ 
	    return !((value % 2) == 0);
	}	
	
	
	/// <summary>
	/// Starts a crop only on an empty cell and only for seed types 1–4, returning false otherwise.
	/// A growth_time of 1 lets Update begin timing, and the first GrowFoliage call shows the first
	/// stage.
	/// </summary>
	public bool SetFoliageType(int z, int x, int seed_type)
	{				
		if(seed_type == 1)
		{
			if(foliage_type[z, x] == 0)
			{
				foliage_type[z, x] = 1;
				growth_time[z, x] = 1;
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(seed_type == 2)
		{
			if(foliage_type[z, x] == 0)
			{
				foliage_type[z, x] = 2;
				growth_time[z, x] = 1;
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(seed_type == 3)
		{
			if(foliage_type[z, x] == 0)
			{
				foliage_type[z, x] = 3;
				growth_time[z, x] = 1;
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(seed_type == 4)
		{
			if(foliage_type[z, x] == 0)
			{
				foliage_type[z, x] = 4;
				growth_time[z, x] = 1;
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// For crops, this clears the growing layer that is set and sets the next one; reaching the
	/// ripe layer (4, 9 or 15) stops the clock. With no growing layer set, as after planting, it
	/// shows the first stage. At a growth_stage_time of 10, corn needs five calls of 9 s each, 45 s
	/// in all, to ripen.
	/// </summary>
	public void GrowFoliage(int z, int x, int seed_type)
	{
		//Corn
		if(seed_type == 1)
		{
			for(int detail = 0; detail < 4; detail++)
			{
				if(detail_map[detail][z, x] == 1)
				{
					detail_map[detail][z, x] = 0;
					detail_map[detail + 1][z, x] = 1;
					if((detail + 1) < 4){
						growth_time[z, x] = 1;
					}else{
						growth_time[z, x] = 0;
					}
					return;
				}
			}
			
			detail_map[0][z, x] = 1;
			growth_time[z, x] = 1;
		}
		//Soybeans
		else if(seed_type == 2)
		{
			for(int detail = 6; detail < 9; detail++)
			{
				if(detail_map[detail][z, x] == 1)
				{
					detail_map[detail][z, x] = 0;
					detail_map[detail + 1][z, x] = 1;
					if((detail + 1) < 9){
						growth_time[z, x] = 1;
					}else{
						growth_time[z, x] = 0;
					}
					return;
				}
			}
			
			detail_map[6][z, x] = 1;
			growth_time[z, x] = 1;
		}
		//Wheat
		else if(seed_type == 3)
		{
			for(int detail = 11; detail < 15; detail++)
			{
				if(detail_map[detail][z, x] == 1)
				{
					detail_map[detail][z, x] = 0;
					detail_map[detail + 1][z, x] = 1;
					if((detail+1) < 15){
						growth_time[z, x] = 1;
					}else{
						growth_time[z, x] = 0;
					}
					return;
				}
			}
			
			detail_map[11][z, x] = 1;
			growth_time[z, x] = 1;
		}
		//Grass
		else if(seed_type == 4)
		{
			// Grass is not staged. While growth_time lies between one and four stage times, Update
			// calls this every frame and repaints a 4×4 alphamap patch as grass, from 10 to 40 at
			// a stage time of 10. After that, layer 17 appears and the clock stops.
			if(growth_time[z, x] > growth_stage_time * 4)
			{
				detail_map[17][z, x] = 1;
				growth_time[z, x] = 0;
			}
			else
			{
				// Maps a detail cell to a texel by proportion: x 64 of 128 cells on a 512-wide
				// alphamap gives 256, and the patch then covers 254–257.
				int x_texture = (int)(((float)x / (float)detail_width) * field_terrain_data.alphamapWidth);
				int z_texture = (int)(((float)z / (float)detail_height) * field_terrain_data.alphamapHeight);
				
				for(int x_offset = x_texture - 2; x_offset < x_texture + 2; x_offset++){
					for(int z_offset = z_texture - 2; z_offset < z_texture + 2; z_offset++){
						
						SetTextureType(z_offset, x_offset, false, false, true, false);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Turns a ripe cell into harvested stubble and returns its crop code, or 0. A seed_type of 0
	/// accepts any crop the header suits: a cornhead takes corn, a draper takes soybeans or wheat,
	/// and corn is checked first.
	/// </summary>
	public int HarvestFoliage(int z, int x, int seed_type, bool is_cornhead, bool is_draper)
	{				
		if((seed_type == 1 || (seed_type == 0 && is_cornhead)))
		{
			if(detail_map[4][z, x] == 1)
			{
				detail_map[4][z, x] = 0;
				detail_map[5][z, x] = 1;
				return 1;
			}
		}
		
		if((seed_type == 2 || (seed_type == 0 && is_draper)))
		{
			if(detail_map[9][z, x] == 1)
			{
				detail_map[9][z, x] = 0;
				detail_map[10][z, x] = 1;
				return 2;
			}			
		}
		
		if((seed_type == 3 || (seed_type == 0 && is_draper)))
		{
			if(detail_map[15][z, x] == 1)
			{
				detail_map[15][z, x] = 0;
				detail_map[16][z, x] = 1;
				return 3;
			}			
		}
		
		return 0;
	}
	
	
	public void MowGrass(int z, int x)
	{		
		if(foliage_type[z, x] == 4 && detail_map[17][z, x] == 1)
		{
			detail_map[17][z, x] = 0;
			
			// Only cells with both indices odd keep mowed grass, which is one cell in four, and
			// the rest start growing again at once.
			if(IsOdd(z) && IsOdd(x)){
				detail_map[18][z, x] = 1;
			}else{
				growth_time[z, x] = 1;
			}
				
		}		
	}
	
	
	public void RakeGrass(int z, int x, int z_center, int x_center)
	{		
		if(foliage_type[z, x] == 4 && detail_map[18][z, x] == 1)
		{
			detail_map[18][z, x] = 0;
			
			// Snaps the row centre to odd indices, where mowed grass lies, by stepping down from
			// even ones. A centre of 0 becomes -1 and is then raised to 1, so (6, 0) becomes (5,
			// 1). The upper clamp can give an even last index.
			if(!(IsOdd(z_center))){
				z_center -= 1;
			}
			if(z_center < 0){
				z_center = 1;
			}
			if(z_center >= detail_height){
				z_center = detail_height - 1;
			}
			
			if(!(IsOdd(x_center))){
				x_center -= 1;
			}
			if(x_center < 0){
				x_center = 1;
			}
			if(x_center >= detail_width){
				x_center = detail_width - 1;
			}	
			
			detail_map[19][z_center, x_center] = 1;
			
			// Every raked cell but the centre, which holds the row, grows back.
			if(z_center != z || x_center != x){
				growth_time[z, x] = 1;
			}
		}		
	}
	
	
	/// <summary>
	/// Removes a raked row and restarts growth, so the cell grows grass again; each true result
	/// counts as one bale cell.
	/// </summary>
	public bool BaleHay(int z, int x)
	{		
		if(foliage_type[z, x] == 4 && detail_map[19][z, x] == 1)
		{
			detail_map[19][z, x] = 0;
			growth_time[z, x] = 1;
			return true;
		}		
		
		return false;
	}
			
	
	/// <summary>
	/// Clears every layer and resets type, clock and spray flag, which leaves the cell ready for
	/// SetFoliageType.
	/// </summary>
	public void RemoveFoliage(int z, int x)
	{		
		foliage_type[z, x] = 0;
		growth_time[z, x] = 0;
		is_sprayed[z, x] = false;
		
		for(int i = 0; i < detail_map.Length; i++)
		{
			detail_map[i][z, x] = 0;
		}
	}
		
	
	/// <summary>
	/// Marks a cell as sprayed only once, and only while its crop is in a growing stage rather than
	/// ripe or harvested; grass and empty cells never count.
	/// </summary>
	public bool SprayFoliage(int z, int x)
	{		
		if(!is_sprayed[z,x])
		{
			if(foliage_type[z, x] == 1)//Corn
			{
				if(detail_map[0][z, x] == 1 || detail_map[1][z, x] == 1 || 
					detail_map[2][z, x] == 1 || detail_map[3][z, x] == 1)
				{
					is_sprayed[z,x] = true;
					return true;
				}
			}else if(foliage_type[z, x] == 2){//Soybeans

				if(detail_map[6][z, x] == 1 || detail_map[7][z, x] == 1 || 
					detail_map[8][z, x] == 1)
				{
					is_sprayed[z,x] = true;
					return true;
				}
			}else if(foliage_type[z, x] == 3){//Wheat

				if(detail_map[11][z, x] == 1 || detail_map[12][z, x] == 1 || 
					detail_map[13][z, x] == 1 || detail_map[14][z, x] == 1)
				{
					is_sprayed[z,x] = true;
					return true;
				}
			}else{
				return false;
			}
		}else{	
			return false;
		}
		return false;
	}
	
	
	/// <summary>
	/// The first true flag decides. Tilling makes layer 0 full, and planting changes only fully
	/// tilled texels, to 0.3/0.7. Grass makes layer 2 full, and spraying changes only texels still
	/// at exactly 0.3, written by the same literal, so each look advances once. Indices outside the
	/// alphamap are ignored.
	/// </summary>
	public void SetTextureType(int z, int x, bool is_tilled, bool is_planted, bool is_grass, bool is_sprayed)
	{		
		if(x < field_terrain_data.alphamapWidth && z < field_terrain_data.alphamapHeight &&
			x >= 0 && z >= 0)
		{
			if(is_tilled)
			{		
				texture_map[z, x, 0] = 1;
				texture_map[z, x, 1] = 0;
				texture_map[z, x, 2] = 0;
			}
			else if(is_planted)
			{
				if(texture_map[z, x, 0] == 1){
					texture_map[z, x, 0] = 0.3f;
					texture_map[z, x, 1] = 0.7f;
					texture_map[z, x, 2] = 0;
				}
			}
			else if(is_grass)
			{
				texture_map[z, x, 0] = 0;
				texture_map[z, x, 1] = 0;
				texture_map[z, x, 2] = 1;
			}
			else if(is_sprayed)
			{
				if(texture_map[z, x, 0] == 0.3f){
					texture_map[z, x, 0] = 0.5f;
					texture_map[z, x, 1] = 0.5f;
					texture_map[z, x, 2] = 0.2f;
				}
			}
		
		}
	}
	
		
	public void Disc(Bounds bounds)
	{	
		// With the terrain at x 100, 200 units wide and 512 texels across, a centre x of 150 gives
		// (50 / 200) · 512 = 128. The box reaches ceil(extents + tm) cells each side with an
		// exclusive end, so extents 1.5 and tm 1 give 125–130.
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * field_terrain_data.alphamapWidth);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * field_terrain_data.alphamapHeight);			
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset++){
						
				if(x_offset < field_terrain_data.alphamapWidth && z_offset < field_terrain_data.alphamapHeight &&
					x_offset >= 0 && z_offset >= 0)
				{			
					SetTextureType(z_offset, x_offset, true, false, false, false);	
				}
			}
		}		
		
		// The same box in detail cells, where every cell is cleared through RemoveFoliage.
		x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);			
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset++){
						
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					RemoveFoliage(z_offset, x_offset);
				}
			}
		}
    }
		
	
	public int Plant(Bounds bounds, int seed_type)
	{	
		int result = 0;
		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * field_terrain_data.alphamapWidth);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * field_terrain_data.alphamapHeight);		
		
		// The ground is recoloured with a margin of 2·tm, wider than the 0.1·tm of the seeded
		// area.
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (2 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (2 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (2 * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (2 * tm))); z_offset++){
						
				if(x_offset < field_terrain_data.alphamapWidth && z_offset < field_terrain_data.alphamapHeight &&
					x_offset >= 0 && z_offset >= 0)
				{			
					SetTextureType(z_offset, x_offset, false, true, false, false);	
				}
			}
		}
		
		x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);		
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (0.1f * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (0.1f * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset++){
							
				// Crops go only on odd rows, which leaves bare rows between them, while grass
				// fills every cell. Cells already planted are skipped and not counted.
				if(IsOdd(z_offset) || seed_type == 4)
				{			
					if(x_offset < detail_width && z_offset < detail_height &&
						x_offset >= 0 && z_offset >= 0)
					{			
						if(SetFoliageType(z_offset, x_offset, seed_type))
						{
							result++;
						}	
					}
				}
			}
		}
		
		return result;
    }
	
	
	public int Spray(Bounds bounds)
	{
		int result = 0;
		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (1 * tm))); z_offset++){
						
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					if(SprayFoliage(z_offset, x_offset))
					{
						result++;
					}
				}
			}
		}
		
		// Ground is recoloured only when at least one cell was newly sprayed.
		if(result > 0)
		{		
			x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * field_terrain_data.alphamapWidth);
			z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * field_terrain_data.alphamapHeight);
			
			for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (2 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (2 * tm))); x_offset++){
				for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (2 * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (2 * tm))); z_offset++){
							
					if(x_offset < field_terrain_data.alphamapWidth && z_offset < field_terrain_data.alphamapHeight &&
						x_offset >= 0 && z_offset >= 0)
					{			
						SetTextureType(z_offset, x_offset, false, false, false, true);	
					}				
				}
			}
		}
		
		return result;
    }
	
	
	public int[] Harvest(Bounds bounds, int seed_type, bool is_cornhead, bool is_draper)
	{
		int result = 0;
		int crop_type = 0;
		int crop_return = 0;
		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);		
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (0.1f * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (0.1f * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset++){
							
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					// Each harvested cell adds 1, or 2 if it was sprayed. crop_type keeps the code
					// of the last cell harvested, so a box spanning two crops reports only one of
					// them.
					crop_return = HarvestFoliage(z_offset, x_offset, seed_type, is_cornhead, is_draper);
					if(crop_return > 0)
					{
						result++;
						
						if(is_sprayed[z_offset, x_offset]){
							result++;
						}
						
						crop_type = crop_return;
					}
				}
			}
		}
		
		return new int[]{result, crop_type};
    }
	
	
	public void Mow(Bounds bounds)
	{		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);		
		
		// Mow, Rake and Bale reach tm cells beyond the bounds along x but only 0.1·tm along z.
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset++){
							
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					MowGrass(z_offset, x_offset);
				}
			}
		}
    }
	
	
	public void Rake(Bounds bounds)
	{		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);		
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset++){
							
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					// Every cell's hay in this call is gathered to the single centre cell.
					RakeGrass(z_offset, x_offset, z, x);
				}
			}
		}
    }
	
	
	public int Bale(Bounds bounds)
	{		
		int result = 0;
		
		int x = (int)(((bounds.center.x + t_x_offset) / field_terrain_data.size.x) * detail_width);
		int z = (int)(((bounds.center.z + t_z_offset) / field_terrain_data.size.z) * detail_height);		
		
		for(int x_offset = (x - Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset < (x + Mathf.CeilToInt(bounds.extents.x + (1 * tm))); x_offset++){
			for(int z_offset = (z - Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset < (z + Mathf.CeilToInt(bounds.extents.z + (0.1f * tm))); z_offset++){
							
				if(x_offset < detail_width && z_offset < detail_height &&
					x_offset >= 0 && z_offset >= 0)
				{			
					if(BaleHay(z_offset, x_offset))
					{
						result++;
					}
				}
			}
		}
		
		return result;
    }
	
	
	
	/// <summary>
	/// Packs each cell into one float. The integer part is the first detail layer set, or
	/// foliage_type·100 when a type has no layer yet, or -1 when the cell is empty. The fraction is
	/// growth_time / 10000, so corn at layer 2 with time 3.5 gives 2.00035. growth_time must stay
	/// below 10000, and near 400 float precision keeps it only to about 0.3 s.
	/// </summary>
	public void PrepareForSave()
	{				
		for(int x = 0; x < detail_width; x++)
		{
			for(int z = 0; z < detail_height; z++)
			{
				for(int detail = 0; detail < detail_map.Length; detail++)
				{
					if(foliage_type[z, x] == 0)
					{
						field_save_data[z, x] = -1;
						// An empty cell stops here, at the first pass of the layer loop.
						break;
					}
					
					if(detail_map[detail][z, x] == 1)
					{
						field_save_data[z, x] = detail + growth_time[z, x] / 10000f;
						break;
					}
					else
					{
						if(foliage_type[z, x] > 0)
						{
							// Provisional: a later set layer overwrites this value and breaks out
							// of the loop.
							field_save_data[z, x] = (foliage_type[z, x] * 100) + growth_time[z, x] / 10000f;
						}
						else
						{
							field_save_data[z, x] = -1;
						}
					}
					
				}
			}		
		}
	}
	
	
	/// <summary>
	/// Reverses PrepareForSave: 2.00035 gives layer 2, foliage 1 and time 3.5; 200.0001 gives
	/// foliage 2 with no layer and time 1; -1 gives an empty cell with time 0. Layers are only set
	/// here, and any layer already set stays set.
	/// </summary>
	public void DecodeSave()
	{		
		int new_type = 0;
		float new_time = 0;
		
		for(int x = 0; x < detail_width; x++)
		{
			for(int z = 0; z < detail_height; z++)
			{
				// Truncation keeps -1 as -1, so its fractional time is 0.
				new_type = (int)System.Math.Truncate(field_save_data[z, x]);
				new_time = (field_save_data[z, x] - new_type) * 10000;
				
				growth_time[z, x] = new_time;
				
				if(new_type >= 0 && new_type <= 30){
					detail_map[new_type][z, x] = 1;
				}
				
				if(new_type == 100){
					foliage_type[z, x] = 1;
				}
				else if(new_type == 200){
					foliage_type[z, x] = 2;
				}
				else if(new_type == 300){
					foliage_type[z, x] = 3;
				}
				else if(new_type == 400){
					foliage_type[z, x] = 4;		
				}
				
				if(new_type == -1){
					foliage_type[z, x] = 0;		
				}
				else if(new_type >= 0 && new_type <= 5){
					foliage_type[z, x] = 1;
				}else if(new_type >= 6 && new_type <= 10){
					foliage_type[z, x] = 2;
				}else if(new_type >= 11 && new_type <= 16){
					foliage_type[z, x] = 3;
				}else if(new_type >= 17 && new_type <= 19){
					foliage_type[z, x] = 4;		
				}
			}		
		}
	}
	
	
	/// <summary>
	/// Decodes the same way as DecodeSave, but bounds the layer index by detail_map.Length and maps
	/// the hundreds by division.
	/// </summary>
	public void OnDeserialized()
	{		
		int new_type = 0;
		float new_time = 0;
		
		for(int x = 0; x < detail_width; x++)
		{
			for(int z = 0; z < detail_height; z++)
			{
				new_type = (int)System.Math.Truncate(field_save_data[z, x]);
				new_time = (field_save_data[z, x] - new_type) * 10000;
				
				growth_time[z, x] = new_time;
				
				if(new_type >= 0 && new_type < detail_map.Length){
					detail_map[new_type][z, x] = 1;
				}			
				
				
				if(new_type == -1){
					foliage_type[z, x] = 0;		
				}
				else if(new_type >= 0 && new_type <= 5){
					foliage_type[z, x] = 1;
				}else if(new_type >= 6 && new_type <= 10){
					foliage_type[z, x] = 2;
				}else if(new_type >= 11 && new_type <= 16){
					foliage_type[z, x] = 3;
				}else if(new_type >= 17 && new_type <= 19){
					foliage_type[z, x] = 4;		
				}else if(new_type == 100 || new_type == 200 || new_type == 300 || new_type == 400){
					foliage_type[z, x] = new_type / 100;
				}
			}		
		}
	}
}
