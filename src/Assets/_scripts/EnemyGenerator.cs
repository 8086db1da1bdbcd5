/*
 * Spawns and recycles enemies around the player. Outside battle games, Init builds a pool of
 * maxCount inactive copies of each prefab under enemyPool. It then places a first wave and repeats
 * PlaceRegularEnemies every 12 seconds. Each wave compares totalEnemies with the summed maxCount
 * and fills part of the gap with free pooled enemies of a randomly drawn type. These are set at
 * offsets from the player at height 200. ReduceEnemies must be called when an enemy leaves, so
 * that the count drops and the enemy is reset or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyData {
	public Enemy prefab;
	public int maxCount;
}

public class EnemyGenerator : MonoBehaviour {
	public Transform enemyPool ;
	public EnemyData[] enemiesData;
	/// <summary>
	/// Base spawn distance; GetAddValue adds a random amount to it and scales the sum by 2.5.
	/// </summary>
	public float placementDifference;
	public LayerMask enemyPlacementLayer;
	/// <summary>
	/// Sum of every maxCount, recalculated before each wave and used as the range for the weighted
	/// type draw.
	/// </summary>
	private int maxEnemies;
	/// <summary>
	/// Counts enemies placed through AddEnemy; it goes back down only through ReduceEnemies.
	/// </summary>
	private int totalEnemies;
	/// <summary>
	/// Created in Init, so placement or ReduceEnemies must not run before Init.
	/// </summary>
	List<Enemy> enemyList;
	
	void Start () {

	}
	
	/// <summary>
	/// Stops the repeating PlaceRegularEnemies schedule along with any other pending invokes.
	/// </summary>
	void OnDestroy(){
		StopGeneration();
	}
	
	/// <summary>
	/// Each copy is reset and its components are disabled before it is hidden, so a pooled enemy
	/// starts idle when activated.
	/// </summary>
	void GenerateAllEnemies(){
		for(int k=0;k<enemiesData.Length;k++){
			EnemyData tempData = enemiesData[k];
			for(int i=0;i<tempData.maxCount;i++){
				Enemy newEnemy = Instantiate(tempData.prefab);
				newEnemy.Reset();
				newEnemy.EnableComponents(false,false);
				newEnemy.gameObject.SetActive(false);
				
				enemyList.Add(newEnemy);
				
				newEnemy.transform.parent = enemyPool;
			}
		}
	}
	
	/// <summary>
	/// Scans the list for the first free enemy of the drawn type. If there is none, it draws a
	/// different type. It returns null when the draw yields kEnemyNone or after four scans.
	/// </summary>
	Enemy GetEnemyToAdd(){
		Enemy enemy = null;
		
		Constants.EnemyType typeToGet = GetEnemyTypeToAdd(Constants.EnemyType.kEnemyNone);
		
		bool notAssigned = true;
		
		int tryCount = 0;
		
		do{
		
			for(int i=0;i<enemyList.Count;i++){
				if(enemyList[i].IsFree() && enemyList[i].Type == typeToGet){
					enemy = enemyList[i];
					break;
				}
			}
			
			if(enemy != null){
				notAssigned = false;
			}else{
				// kEnemyNone here means the new draw could not move away from the previous type.
				typeToGet = GetEnemyTypeToAdd(typeToGet);
				if(typeToGet == Constants.EnemyType.kEnemyNone){
					enemy = null;
					notAssigned = false;
				}
			}
			
			tryCount++;
			if(tryCount > 3){
				enemy = null;
				break;
			}
				
		}while(notAssigned);
		
		
		return enemy;
	}
	
	/// <summary>
	/// Weighted draw: num falls in 1..maxEnemies and is matched against running maxCount totals.
	/// For example, with maxCounts 3 and 2, num 1–3 gives the first prefab's type and 4–5 the
	/// second. The draw repeats while it equals oldType. The fourth pass always returns kEnemyNone.
	/// </summary>
	Constants.EnemyType GetEnemyTypeToAdd(Constants.EnemyType oldType){
		Constants.EnemyType type = Constants.EnemyType.kEnemyNone;
		
		int tryCount = 0;
		
		do{
			int num = Random.Range(0, maxEnemies) +1;
			
			int monsterRange = 0;
			for(int i=0;i<enemiesData.Length;i++){
				EnemyData tempData = enemiesData[i];
				monsterRange += tempData.maxCount;
				if(num <= monsterRange){
					type = tempData.prefab.type;
					break;
				}
			}
			
			tryCount++;
			if(tryCount > 3){
				type = Constants.EnemyType.kEnemyNone;
				break;
			}
			
		}while(type == oldType);
		
		
		return type;
	}
	
	void PlaceRegularEnemies(){
		PlaceEnemies(false);
	}
	
	/// <summary>
	/// For example, with maxEnemies 12 and totalEnemies 4, the gap is 8, so 3 to 5 enemies are
	/// added with no limit. With totalEnemies 9 the gap is 3, and only 1 is added.
	/// </summary>
	void PlaceEnemies(bool areInitialOnes, int maxEnemiesToPlace = -1){
		CalculateMaxEnemies();
		
		if(totalEnemies < maxEnemies){
			int countToAdd = 0;
			
			int count = maxEnemies - totalEnemies;
			// Random.Range(2, 5) gives 2–4, so this adds 3–5 enemies. maxEnemiesToPlace is used
			// only when the gap is above 5 and a limit was passed.
			if(maxEnemiesToPlace == -1 && count > 5)
				countToAdd = Random.Range(2, 5) + 1;
			else if(count <= 5)
				countToAdd = 1;
			else
				countToAdd = maxEnemiesToPlace;
			
			Vector3[] dirArr = new Vector3[countToAdd];
			Vector2[] xAndZArr = new Vector2[countToAdd];
			int dircount = 0;
			
			// Slot 0 is written without a check, so countToAdd must be at least 1.
			dirArr[0] = Vector3.back;
			xAndZArr[0] = Vector2.zero;
			
			if(countToAdd > 1){
				dirArr[1] = Vector3.left;
				xAndZArr[1] = Vector2.zero;
			}
			
			if(countToAdd > 2){
				dirArr[2] = Vector3.right;
				xAndZArr[2] = Vector2.zero;
			}
			
			// Slots 3 and 4 add random world offsets in x and negative z. Slots 0–2 stay exactly
			// on their direction.
			if(countToAdd > 3){
				dirArr[3] = Vector3.right;
				Vector2 xAndZValues = GetXAndZRandomAddValues(areInitialOnes);
				xAndZArr[3] = new Vector2(xAndZValues.x, -xAndZValues.y);
			}
			
			if(countToAdd > 4 ){
				dirArr[4] = Vector3.left;
				Vector2 xAndZValues = GetXAndZRandomAddValues(areInitialOnes);
				xAndZArr[4] = new Vector2(-xAndZValues.x, -xAndZValues.y);
			}
			
			
			for(dircount=0;dircount < countToAdd;dircount++){
				// In battle games, the enemy at the same index in enemyList is used instead of a
				// random free one.
				if(Controller.GetGameType() == Constants.GameType.kGameTypeBattles){
					AddEnemy(dirArr[dircount], areInitialOnes, xAndZArr[dircount], enemyList[dircount]);
				}else{
					AddEnemy(dirArr[dircount], areInitialOnes, xAndZArr[dircount], null);
				}
			}
		}
	}
	
	/// <summary>
	/// For example, with placementDifference 10 and a draw of 12, the result is (10+12)*2.5 = 55.
	/// An initial placement that also subtracts 7 gives 15*2.5 = 37.5.
	/// </summary>
	float GetAddValue(bool areInitialOnes){
		float addFactor = placementDifference;
			addFactor +=Random.Range(5, 20);
			if(areInitialOnes)
				addFactor -=Random.Range(5, 20);
		
		  addFactor *= 2.5f;
		
		return addFactor;
	}
	
	/// <summary>
	/// Returns two independent whole numbers from 35 to 69.
	/// </summary>
	Vector2 GetXAndZRandomAddValues(bool areInitialOnes){
		int xFactor =  Random.Range(35, 70);
		int yFactor =  Random.Range(35, 70);
		return new Vector2(xFactor,yFactor);
	}
	
	/// <summary>
	/// Uses the given enemy, or a random free one when null. Nothing happens if none is free. The
	/// position comes from the player's local direction times GetAddValue, plus the world offset.
	/// </summary>
	void AddEnemy(Vector3 dir, bool areInitialOnes, Vector2 addVector, Enemy enemy){
		if(enemy == null){
			enemy = GetEnemyToAdd();
		}
		if(enemy != null){
			FamilyMember mate = null;
			
			if(GameController.SharedController().CanAttackMate && enemy.canAttack && mate != null){
				float dis = Vector3.Distance(GameController.SharedController().player.transform.position, mate.transform.position);
				if(dis > 75.0f){
					GameController.SharedController().CanAttackMate = false;
				}else{
					mate = null;
				}
			}
				
			Vector3 pos = Vector3.zero;
			if(mate == null){
				pos = GameController.SharedController().player.transform.TransformPoint
					(dir * GetAddValue(areInitialOnes));
			}else{
				pos = mate.transform.TransformPoint
					(dir * GetAddValue(areInitialOnes));
				GameController.SharedController().ShowMateAttackText();
			}
			
			pos.x += addVector.x;
			pos.z += addVector.y;
			// Every spawn starts at world height 200, whatever the ground height.
			pos.y = 200.0f;
				
			enemy.transform.position = pos;
			enemy.gameObject.SetActive(true);
			enemy.Init(mate);
			totalEnemies++;
			
			if(mate != null){
				enemy.Provoked(false);
				mate.RegisterDelegate();
			}
		}
	}
	
	/// <summary>
	/// Places the enemy 30 units along dir in the player's space. It does not change totalEnemies.
	/// </summary>
	void AddColliderDefinedEnemy(Vector3 dir, Enemy enemy){
		if(enemy == null){
			enemy = GetEnemyToAdd();
		}
		if(enemy != null){
			Vector3 pos = GameController.SharedController().player.transform.TransformPoint
					(dir * 30);
			pos.y = 200.0f;
			
			enemy.transform.position = pos;
			enemy.gameObject.SetActive(true);
			enemy.Init(null);
		}
	}
	
	/// <summary>
	/// randomDir 0–4 spawns behind the player, 5–9 to the left and 10–14 to the right. Each
	/// direction is spread sideways by zxFactor. The distance is GetAddValue(false)+30, and all
	/// positions share one world offset.
	/// </summary>
	void AddSpecialEnemy(Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType){
		
		
		int prefabCount = 0;
		Enemy lastEntry = enemiesData[enemiesData.Length - 1].prefab;
		
		bool addFourthEnemy = false;
		
		Vector3 secondDir = Vector3.zero;
		Vector3 thirdDir = Vector3.zero;
		Vector3 firstDir = Vector3.zero;
		
		Vector3 lastDir = Vector3.zero;
		int randomDir = Random.Range(0, 15);
		
		float zxFactor = 0.04f;
		
		if(randomDir < 5){
			secondDir = new Vector3(-zxFactor, 0, -1);
			
			thirdDir = new Vector3(0, 0, -1);//back
			
			firstDir = new Vector3(zxFactor, 0, -1);
			
			lastDir = new Vector3(zxFactor * 1.5f, 0, -1);
		}else if(randomDir < 10){
			secondDir = new Vector3(-1, 0, -zxFactor);
			
			thirdDir = new Vector3(-1, 0, 0);// left
			
			firstDir = new Vector3(-1, 0, zxFactor);
			
			lastDir = new Vector3(-1, 0, zxFactor * 1.5f);
		}else if(randomDir < 15){
			secondDir = new Vector3(1, 0, -zxFactor);
			
			thirdDir = new Vector3(1, 0, 0);// right
			
			firstDir = new Vector3(1, 0, zxFactor);
			
			lastDir = new Vector3(1, 0, zxFactor * 1.5f);
		}
		
		float addFactor = GetAddValue(false);
			addFactor +=30;
		
		
		Vector2 xAndZValues = GetXAndZRandomAddValues(false);
		
		Vector3 firstPos = GameController.SharedController().player.transform.TransformPoint
					(firstDir * addFactor);
					
		Vector3 thirdPos = GameController.SharedController().player.transform.TransformPoint
					(thirdDir * addFactor);
					
		Vector3 secondPos = GameController.SharedController().player.transform.TransformPoint
					(secondDir * addFactor);
					
		Vector3 fourthPos = GameController.SharedController().player.transform.TransformPoint
					(lastDir * addFactor);
		
		
		firstPos.x += xAndZValues.x;
		firstPos.z += xAndZValues.y;
		
		thirdPos.x += xAndZValues.x;
		thirdPos.z += xAndZValues.y;
		
		secondPos.x += xAndZValues.x;
		secondPos.z += xAndZValues.y;
		
		fourthPos.x += xAndZValues.x;
		fourthPos.z += xAndZValues.y;
		
		// The first prefab fills the outer positions and the last prefab the middle one. The
		// fourth position is used only when addFourthEnemy is set.
		AddSpecialEnemy(enemiesData[prefabCount].prefab, firstPos);
		
		AddSpecialEnemy(lastEntry, thirdPos);
		
		AddSpecialEnemy(enemiesData[prefabCount].prefab, secondPos);
		
		if(addFourthEnemy){
			AddSpecialEnemy(enemiesData[prefabCount].prefab, fourthPos);
		}
	
	}
	
	/// <summary>
	/// Instantiates a new enemy rather than taking one from the pool. Adding it to enemyList lets
	/// ReduceEnemies find and destroy it later.
	/// </summary>
	void AddSpecialEnemy(Enemy prefab, Vector3 pos){
		Enemy enemy = Instantiate(prefab);
			enemy.Reset();
		enemy.transform.position = pos;
			enemy.gameObject.SetActive(true);
			
			enemyList.Add(enemy);
			
			enemy.transform.parent = enemyPool;
			enemy.Init(null);
	}
	
	void CalculateMaxEnemies(){
		maxEnemies = 0;
		 for(int i=0;i<enemiesData.Length;i++){
			maxEnemies += enemiesData[i].maxCount;
		}
	}
	
	public void Init(Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType){
		// The root transform has no parent, so this moves enemyPool to the top level of the scene,
		// out of this generator's hierarchy.
		enemyPool.transform.parent = transform.root.parent;
		
		CalculateMaxEnemies();
		totalEnemies = 0;
		
		enemyList = new List<Enemy>();
		// Battle games get an empty list and no scheduled waves.
		if(Controller.GetGameType() != Constants.GameType.kGameTypeBattles){
			GenerateAllEnemies();
			PlaceEnemies(true);
			SetEnemyPlacementForLand();
		}
	}
	
	public void SetEnemyPlacementForWater(){
		SetEnemyPlacementInterval(12.0f);
	}
	
	public void SetEnemyPlacementForLand(){
		SetEnemyPlacementInterval(12.0f);
	}
	
	/// <summary>
	/// Cancelling first keeps repeated calls from stacking schedules. The first wave runs after one
	/// interval.
	/// </summary>
	void SetEnemyPlacementInterval(float time){
		CancelInvoke("PlaceRegularEnemies");
		InvokeRepeating("PlaceRegularEnemies", time, time);
	}
	
	/// <summary>
	/// Pooled enemies with kExtraNone are reset for reuse. Others are destroyed, but only if they
	/// are in the list.
	/// </summary>
	public void ReduceEnemies(Enemy enemy){
		totalEnemies--;
		
		if(enemy.extra == Constants.ExtraType.kExtraNone){
			enemy.Reset();
		}else{	
			if(enemyList.Contains(enemy)){
				enemyList.Remove(enemy);
				Destroy(enemy.gameObject);
			}
		}
	}
	
	public void StopGeneration(){
		CancelInvoke();
	}
	
}
