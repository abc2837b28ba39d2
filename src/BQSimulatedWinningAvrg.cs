/*
 * Estimates by random trials how often each 4-bone and 3-bone hand wins, and serves those averages
 * as lookups. StartSimulation lists every 4-bone set from bone indices 0–27 and simulates each
 * set's three pairings against four dealt opponents. It then lists every 3-bone set and scores it
 * by averaging the stored 4-bone results over each possible fourth bone, so the 4-bone pass must
 * finish first. OnAfterDeserialize rebuilds the pip-sum dictionaries and ranks the 3-bone sets,
 * and GetWinningAvrg4Bones and GetWinningAvrg3Bones need that before they can run.
 */
using UnityEngine;
using System.Collections.Generic;
using BQKey;
using System;

[System.Serializable]
public class BQSimulatedWinningAvrg : ScriptableObject, ISerializationCallbackReceiver{

	public List<s3BoneCombi> allcomb3Bones = new List<s3BoneCombi> ();
	/// <summary>
	/// Unity does not serialize this, so it is rebuilt in OnAfterDeserialize and is null until
	/// then. Many sets share one pip sum, so lookups still compare bone idx values.
	/// </summary>
	Dictionary<int,List<s3BoneCombi>> allcomb3bonesDic = null;
	public List<s4BoneCombi> allcomb4Bones = new List<s4BoneCombi> ();
	Dictionary<int,List<s4BoneCombi>> allcomb4bonesDic = null;
	/// <summary>
	/// Scratch list reused by every GetOrders call.
	/// </summary>
	List<BQBoneDeck.Bone> tempbones = new List<BQBoneDeck.Bone>();

	BQBoneDeck.Bone target = null;
	/// <summary>
	/// Trials per 4-bone hand. StartSimulation sets it and Simulation4boneWainaverage reads it; it
	/// starts at 0.
	/// </summary>
	int simultrycount = 0;

	public BQSimulatedWinningAvrg()
	{
	
	}

	/// <summary>
	/// The loop bounds keep i&lt;j&lt;k&lt;l, so each unordered set of four from 28 bones appears
	/// once: C(28,4) = 20475 entries. The 3-bone pass gives C(28,3) = 3276 entries.
	/// </summary>
	public void StartSimulation(int count)
	{

		target = null;
		tempbones.Clear ();

		int newkey = 0;
		simultrycount = count;

		allcomb4Bones.Clear ();
		for (int i = 0; i < 25; ++i) 
		{
			target = BQSingleton<BQBoneDeck>.Instance.GetBone (i);

			for(int j=i+1; j<26; ++j)
			{
				for(int k=j+1; k<27; ++k)
				{
					for( int l=k+1; l<28; ++l)
					{
						newkey = 0;
						s4BoneCombi newcomb = new s4BoneCombi();
						newcomb.numberofcomb = new s4BoneWinaverage[3];
						List<BQBoneDeck.Bone> combis = new List<BQBoneDeck.Bone>();
						target = BQSingleton<BQBoneDeck>.Instance.GetBone( i);
						combis.Add(target);
						newkey+= target.totalPipsCount;
						target = BQSingleton<BQBoneDeck>.Instance.GetBone(j);
						combis.Add(target);
						newkey+= target.totalPipsCount;
						target = BQSingleton<BQBoneDeck>.Instance.GetBone( k);
						combis.Add(target);
						newkey+= target.totalPipsCount;
						target = BQSingleton<BQBoneDeck>.Instance.GetBone( l);
						combis.Add(target);
						newkey+= target.totalPipsCount;

						newcomb.bones = combis;
						newcomb.keyidx = newkey;

						allcomb4Bones.Add(newcomb);
					}
				}
			}

		}

		// The 3-bone pass below reads these averages by scanning allcomb4Bones, because the
		// dictionaries are not built here.
		foreach (s4BoneCombi item in allcomb4Bones) 
		{
			s4BoneWinaverage[] earg = null;
			Simulation4boneWainaverage(item,out earg);
			item.SetNumberofComb(earg);
		}

		allcomb3Bones.Clear ();
		for (int i = 0; i < 26; ++i) 
		{
			for(int j=i+1; j<27; ++j)
			{
				for(int k=j+1; k<28; ++k)
				{
					newkey = 0;
					s3BoneCombi newcomb = new s3BoneCombi();
					List<BQBoneDeck.Bone> combis = new List<BQBoneDeck.Bone>();
					target = BQSingleton<BQBoneDeck>.Instance.GetBone(i);
					combis.Add(target);
					newkey+= target.totalPipsCount;
					target = BQSingleton<BQBoneDeck>.Instance.GetBone(j);
					combis.Add(target);
					newkey+= target.totalPipsCount;
					target = BQSingleton<BQBoneDeck>.Instance.GetBone(k);
					combis.Add(target);
					newkey+= target.totalPipsCount;


					newcomb.bones = combis;
					newcomb.keyidx = newkey;
					
					allcomb3Bones.Add(newcomb);
				}
			}
			
		}
		
		foreach (s3BoneCombi item in allcomb3Bones) 
		{
			float avrg = 0f;
			Simulation3boneWainaverage(item,out avrg);
			item.SetWinningAvrg( avrg );

		}

	}
		

	/// <summary>
	/// 승리 평균치 시뮬레이션, 메모리에 넣고 다시 검색 할 수 있게 해보자. 
	/// </summary>
	public void Simulation4boneWainaverage(s4BoneCombi combi,out s4BoneWinaverage[] winavrg)
	{

		// A hand holding a special is judged only against the opponents' specials. Otherwise it is
		// judged by its pip pairings.
		eChance havespec = BQBoneDeck.HaveSpecial (combi.bones.ToArray());

		winavrg = new s4BoneWinaverage[3];

		sPipcountPair[] scombi= null;
		List<sPipcountPair[]> lcombi = new List<sPipcountPair[]> ();
		List<BQBoneDeck.Bone> carddeck = new List<BQBoneDeck.Bone> ();
		List<BQBoneDeck.Bone> gamedeck = new List<BQBoneDeck.Bone> ();
		// carddeck is the deck minus the hand. Each trial copies it into gamedeck and deals from
		// the copy.
		for (int i = 0; i < BQSingleton<BQBoneDeck>.Instance.deckBoneCount; ++i) 
		{
			carddeck.Add( BQSingleton<BQBoneDeck>.Instance.GetBone(i) );
		}
		for (int i = 0; i < combi.bones.Count; ++i) 
		{
			carddeck.Remove( combi.bones[i] );
		}
	
		int count = 0;
		// Result slot i counts wins for pairing scombi[i] and is tagged with its lp and rp.
		scombi = GetOrders (combi.bones.ToArray ());
		for (int i=0; i<scombi.Length; ++i) 
		{
			winavrg[i].leftPipcount = scombi[i].lp;
			winavrg[i].rightPipcount = scombi[i].rp;
			winavrg[i].totalwin = 0;
		}
		while (true) 
		{
			gamedeck.Clear();
			lcombi.Clear();
			foreach (BQBoneDeck.Bone item in carddeck) 
			{
				gamedeck.Add(item);
			}

			List<BQBoneDeck.Bone> oppo = new List<BQBoneDeck.Bone>();
			BQBoneDeck.Bone selBone = null;
			bool bwin  = true;
			if(havespec != eChance.NONE)
			{

				bwin = true;

				// Four opponents each draw four bones without replacement, so gamedeck needs at
				// least 16 bones. The trial is lost as soon as an opponent's eChance is lower than
				// the hand's. A win credits all three pairings.
				for(int i=0; i<4 ; ++i)
				{
					oppo.Clear();
					for(int j=0;j<4; ++j)
					{
						selBone =gamedeck[UnityEngine.Random.Range(0,gamedeck.Count) ];
						oppo.Add(selBone);
						gamedeck.Remove(selBone);
					}	
					eChance chance = BQBoneDeck.HaveSpecial(oppo.ToArray());
				
					if( chance < havespec)
					{
						bwin = false;
						break;
					}
				}

				if(bwin)
				{
					for (int i=0; i<scombi.Length; ++i) 
					{
						winavrg[i].totalwin++;
					}
				}

			}else
			{
				eChance chance =  eChance.NONE;

				// Dealing stops at the first opponent with a special. chance then stays non-NONE,
				// so the trial adds no win. Opponents dealt before that one are stored in lcombi.
				for(int i=0; i<4 ; ++i)
				{
					oppo.Clear();
					for(int j=0;j<4; ++j)
					{
						selBone =gamedeck[UnityEngine.Random.Range(0,gamedeck.Count) ];
						oppo.Add(selBone);
						gamedeck.Remove(selBone);
					}

					chance = BQBoneDeck.HaveSpecial(oppo.ToArray());

					if( chance != eChance.NONE)
					{
						break;
					}
					
					lcombi.Add( GetOrders(oppo.ToArray()));

				}


				if( chance == eChance.NONE)
				{
					int selcomb = 0;

					for (int i=0; i<scombi.Length; ++i) 
					{
						// A pairing wins if it beats or ties every opponent, either on lp with rp
						// breaking ties or on rp with lp breaking ties. Once both tests fail, the
						// remaining opponents are skipped.
						bool bwinhigh = true;
						bool blose = true;
						foreach (sPipcountPair[] item in lcombi) 
						{

							// Each opponent plays slot 0 or slot 2, picked at random. Ties favour
							// the hand: 7-3 against 7-2 keeps bwinhigh, because the lp values tie
							// and 3 is not below 2.
							selcomb = UnityEngine.Random.Range(0,2)==0?0:2;
							if(bwinhigh)
							{
								if(scombi[i].lp < item[selcomb].lp)
								{
									bwinhigh = false;
								}
								else if(scombi[i].lp == item[selcomb].lp) 
								{
									if(scombi[i].rp < item[selcomb].rp)
									{
										bwinhigh = false;
									}
								}
							}

							if(blose)
							{
								if(scombi[i].rp < item[selcomb].rp)
								{
									blose = false;
								}
								else if(scombi[i].rp == item[selcomb].rp) 
								{
									if(scombi[i].lp < item[selcomb].lp)
									{
										blose = false;
									}
								}
							}

							if(!bwinhigh && !blose)
							{
								break;
							}
							
						}//endforeach
						
						if(bwinhigh || blose)
						{
							winavrg[i].totalwin++;
						}
					}
					
				}

			}//endif
		
			count++;

			// The check comes after count++, so at least one trial always runs. With 5000 trials,
			// 1200 wins gives an avrg of 0.24.
			if(count >= simultrycount)
			{
				for (int i=0; i<winavrg.Length; ++i) 
				{
					winavrg[i].avrg = (float)winavrg[i].totalwin/(float)simultrycount;
				}
				break;
			}

		}//endwhile

	}//endfunc

	public void Simulation3boneWainaverage(s3BoneCombi combi,out float finalavrg)
	{

		List<BQBoneDeck.Bone> carddeck = new List<BQBoneDeck.Bone> ();
		List<BQBoneDeck.Bone> gamedeck = new List<BQBoneDeck.Bone> ();
		for (int i = 0; i < BQSingleton<BQBoneDeck>.Instance.deckBoneCount; ++i) 
		{
			carddeck.Add( BQSingleton<BQBoneDeck>.Instance.GetBone(i) );
		}
		for (int i = 0; i < combi.bones.Count; ++i) 
		{
			carddeck.Remove( combi.bones[i] );
		}

		finalavrg = 0f;

		// Each pass appends the first remaining bone not in the set as bones[3], looks up the
		// result and removes the bone again, so combi.bones ends as it began. The lookup scores
		// only the split of bones[0]+bones[1] against bones[2]+the new bone.
		while(carddeck.Count > 0)
		{
			BQBoneDeck.Bone selBone = null;
			for (int i=0; i<carddeck.Count; ++i) 
			{
				if(carddeck[i].idx != combi.bones[0].idx && carddeck[i].idx != combi.bones[1].idx && carddeck[i].idx != combi.bones[2].idx)
				{
					selBone = carddeck[i];
					break;
				}
			}

			if(selBone != null)
			{
				combi.bones.Add( selBone );
				carddeck.Remove( selBone );
				finalavrg += GetWinningAvrg4BonesInList(combi.bones.ToArray());
				combi.bones.Remove( selBone );
			}else
			{
				BQUtil.DebugLog(String.Format ("== Can't select bone {0}", carddeck.ToString()));
			}

		}
		// The divisor 25 equals the number of passes when the deck holds 28 bones (28 − 3).
		finalavrg = finalavrg/25f;
	}

	/// <summary>
	/// Returns the three ways to split 4 tiles into two pairs. Each side scores the sum of unit
	/// pips mod 10, and each pair is stored with the higher side in lp. Slot 0 has the highest lp,
	/// slot 2 the highest rp of the pairings not in slot 0, and slot 1 holds the remaining pairing.
	/// </summary>
	public sPipcountPair[] GetOrders(BQBoneDeck.Bone[] bones)
	{
		sPipcountPair[] scomb = new sPipcountPair[3];
		sPipcountPair[] thecomb = new sPipcountPair[3];
		tempbones.Clear ();

		for (int i=0; i<bones.Length; ++i) 
		{
			tempbones.Add ( bones[i]);
		}

		//한쪽방향으로만 소팅 함. 
		for (int i=1; i<bones.Length; ++i)
		{
			// Expects four bones. bones[0] is paired with bones[i] for i = 1..3, and the other two
			// form the opposite side. Example with unit pips 3, 8, 5, 6: the three splits are 1-1,
			// 8-4 and 9-3.
			tempbones.Clear ();
			tempbones.Add( bones[0]);
			tempbones.Add( bones[i] );
			for(int j=1; j<bones.Length; ++j)
			{
				if(j != i)
				{
					tempbones.Add( bones[j]);
				}
			}
			thecomb[i-1].lp = ( tempbones[0].unitsPipCount + tempbones[1].unitsPipCount ) % 10;
			thecomb[i-1].rp = ( tempbones[2].unitsPipCount + tempbones[3].unitsPipCount ) % 10;
		}

		int rev = 0;
		// GetWinningAvrg4Bones and GetWinningAvrg4BonesInList apply the same lp ≥ rp swap before
		// they match slots.
		for (int i=0; i<thecomb.Length; ++i) 
		{
			if(thecomb[i].lp < thecomb[i].rp)
			{
				rev = thecomb[i].rp;
				thecomb[i].rp = thecomb[i].lp;
				thecomb[i].lp = rev;
			}
		}

		// In the example, slot 0 takes 9-3 (index 2), slot 2 takes 8-4 with the highest rp (index
		// 1), and slot 1 gets 1-1.
		int lmax = 0;
		int rmax = -1;
		int maxleftidx = 0;
		int maxrightidx = 0;
		for (int i=0; i<thecomb.Length; ++i) 
		{
			// The strict > keeps the first maximum. When every lp is 0 every pairing is 0-0, so
			// slot 0 keeps that default at index 0.
			if(thecomb[i].lp > lmax)
			{
				scomb[0].lp = thecomb[i].lp;
				scomb[0].rp = thecomb[i].rp;
				maxleftidx = i;
				lmax = scomb[0].lp;
			}

			if(thecomb[i].rp > rmax)
			{
				scomb[2].lp = thecomb[i].lp;
				scomb[2].rp = thecomb[i].rp;
				maxrightidx = i;
				rmax = scomb[2].rp;
			}
		}

		if(maxleftidx == maxrightidx)
		{
			// One pairing has both the highest lp and the highest rp: it keeps slot 0, and slot 2
			// takes the highest rp of the other two, so all three pairings are kept.
			rmax = -1;
			for (int i=0; i<thecomb.Length; ++i) 
			{
				if(i != maxleftidx && thecomb[i].rp > rmax)
				{
					scomb[2].lp = thecomb[i].lp;
					scomb[2].rp = thecomb[i].rp;
					maxrightidx = i;
					rmax = scomb[2].rp;
				}
			}
		}

		for (int i=0; i<thecomb.Length; ++i) 
		{
			if(i != maxleftidx && i != maxrightidx )
			{
				scomb[1].lp = thecomb[i].lp;
				scomb[1].rp = thecomb[i].rp;
				break;
			}
		}

		return scomb;
	}

	/// <summary>
	/// Scans allcomb4Bones for the pip-sum key and requires all four idx values to match, so it
	/// works before the dictionaries exist, as during StartSimulation. It returns the average for
	/// the split bones[0]+bones[1] against bones[2]+bones[3], or 0 if the set or that split is not
	/// found.
	/// </summary>
	public float GetWinningAvrg4BonesInList(BQBoneDeck.Bone[] bones)
	{

		float result = 0f;
		int key = 0;
		foreach (BQBoneDeck.Bone item in bones) 
		{
			key+= item.totalPipsCount;
		}
		
		List<s4BoneCombi> listcomb = new List<s4BoneCombi> ();
		s4BoneCombi foundcombi = null;


		foreach (s4BoneCombi item in allcomb4Bones) 
		{
			if(item.keyidx == key)
			{
				listcomb.Add(item); 
			}
		}

		if (listcomb != null) 
		{
			int contain = 0;
			foreach (s4BoneCombi item in listcomb) 
			{
				contain = 0; 
				foreach (BQBoneDeck.Bone bitem in bones) 
				{
					foreach (BQBoneDeck.Bone oiitem in item.bones) 
					{
						if(bitem.idx == oiitem.idx)
						{
							contain++;
						}
						
					}
				}//endforeach

				// contain counts idx matches across both lists; 4 means every given bone is in the
				// stored set.
				if(contain == 4)
				{
					foundcombi = item;
					break;
				}

			}//endforeach
		}


		if (foundcombi != null) 
		{
			int lp = ( bones[0].unitsPipCount + bones[1].unitsPipCount ) % 10;
			int rp = ( bones[2].unitsPipCount + bones[3].unitsPipCount ) % 10;
		

			if(lp < rp)
			{
				int temp = lp;
				lp= rp;
				rp= temp;
			}

			foreach (s4BoneWinaverage fitem in foundcombi.numberofcomb) 
			{
				if(fitem.leftPipcount == lp && fitem.rightPipcount == rp)
				{
					result = fitem.avrg;
					break;
				}
			}
		
		}else
		{
			BQUtil.DebugLog (String.Format ("== Can't find 4bonecombi {0}", bones));
		}
	

		return result;
	}//endfunc

	/// <summary>
	/// Same lookup as GetWinningAvrg4BonesInList, but through allcomb4bonesDic.
	/// </summary>
	public float GetWinningAvrg4Bones(BQBoneDeck.Bone[] bones)
	{
		float result = 0f;
		int key = 0;
		foreach (BQBoneDeck.Bone item in bones) 
		{
			key+= item.totalPipsCount;
		}

		if (allcomb4bonesDic.ContainsKey (key)) 
		{
			
			List<s4BoneCombi> listcomb = null;
			s4BoneCombi foundcombi = null;
			allcomb4bonesDic.TryGetValue (key, out listcomb);

			if (listcomb != null) 
			{
				int contain = 0;
				foreach (s4BoneCombi item in listcomb) 
				{
					contain = 0; 
					foreach (BQBoneDeck.Bone bitem in bones) 
					{
						foreach (BQBoneDeck.Bone oiitem in item.bones) 
						{
							if(bitem.idx == oiitem.idx)
							{
								contain++;
							}

						}
					}

					if(contain == 4)
					{
						foundcombi = item;
						break;
					}

				}//endforeach
			}


			if (foundcombi != null) 
			{
				int lp = ( bones[0].unitsPipCount + bones[1].unitsPipCount ) % 10;
				int rp = ( bones[2].unitsPipCount + bones[3].unitsPipCount ) % 10;

				if(lp < rp)
				{
					int temp = lp;
					lp= rp;
					rp= temp;
				}

				foreach (s4BoneWinaverage fitem in foundcombi.numberofcomb) 
				{
					if(fitem.leftPipcount == lp && fitem.rightPipcount == rp)
					{
						result = fitem.avrg;
						break;
					}
				}

			}else
			{
				BQUtil.DebugLog (String.Format ("== Can't find 4bonecombi {0}", bones));
			}
		}
		else
		{
			BQUtil.DebugLog (String.Format ("== Invalid winnig avrg Key {0}", key ));
		}

		return result;
	}//endfunc

	public float GetWinningAvrg3Bones(BQBoneDeck.Bone[] bones)
	{
		float result = 0;

		int key = 0;
		foreach (BQBoneDeck.Bone item in bones) 
		{
			key+= item.totalPipsCount;
		}
		

		s3BoneCombi foundcombi = null;

		if (allcomb3bonesDic.ContainsKey (key)) 
		{
			List<s3BoneCombi> listcomb = null;
			allcomb3bonesDic.TryGetValue (key, out listcomb);

			if (listcomb != null) 
			{
				int contain = 0;
				foreach (s3BoneCombi item in listcomb) 
				{
					contain = 0; 
					foreach (BQBoneDeck.Bone bitem in bones) 
					{
						foreach (BQBoneDeck.Bone oiitem in item.bones) 
						{
							if(bitem.idx == oiitem.idx)
							{
								contain++;
							}
							
						}
					}
					
					if(contain == 3)
					{
						foundcombi = item;
						break;
					}
					
				}//endforeach
			}


			if (foundcombi != null) 
			{
				// With 3276 sets, rank 0 gives 1.0 and rank 3275 gives 1/3276.
				result = (float)(allcomb3Bones.Count - foundcombi.rank)/(float)allcomb3Bones.Count;
			}
			else
			{
				BQUtil.DebugLog (String.Format ("== Can't find 3bone combi {0}", bones));
			}
		}else
		{
			BQUtil.DebugLog (String.Format ("== Invalid winnig avrg Key {0}", key ));
		}

		return result;
	}//endfunc

	public void OnBeforeSerialize(){
		
	}
	
	
	/// <summary>
	/// Unity calls this after loading; the lists are serialized, so everything derived from them is
	/// rebuilt here.
	/// </summary>
	public void OnAfterDeserialize(){
		//api reset
		allcomb3bonesDic = null;
		allcomb4bonesDic = null;
		
		//핍의 총합으로 key 만들기. 
		allcomb3bonesDic = new Dictionary<int, List<s3BoneCombi>> ();
		allcomb4bonesDic = new Dictionary<int, List<s4BoneCombi>> ();


		int rank = 0;
		// Sorts by winningavrg in descending order. The rank assigned below depends on this order.
		// Equal averages compare as equal: a comparison that never says so makes the sort throw.
		allcomb3Bones.Sort ((s3BoneCombi a,s3BoneCombi b)=>{

			return b.winningavrg.CompareTo(a.winningavrg);
		});

		foreach (s3BoneCombi item in allcomb3Bones) 
		{	
			if(!allcomb3bonesDic.ContainsKey(item.keyidx))
			{
				allcomb3bonesDic.Add(item.keyidx, new List<s3BoneCombi>());
			}

			// Rank is the position after the sort, which reorders the serialized list itself.
			// Equal averages still get distinct consecutive ranks.
			item.rank = rank;

			allcomb3bonesDic[item.keyidx].Add( item );
			rank ++;

		}


		rank = 0;
		// The 4-bone sets are only grouped by key, not sorted or ranked.
		foreach (s4BoneCombi item in allcomb4Bones) 
		{	
			if(!allcomb4bonesDic.ContainsKey(item.keyidx))
			{
				allcomb4bonesDic.Add(item.keyidx, new List<s4BoneCombi>());
			}
			allcomb4bonesDic[item.keyidx].Add( item );
			
		}
	}





}
