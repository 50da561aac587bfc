/*
 * Searches several rotations of the current part for its best placement in the current bin,
 * running each trial either inline or on the thread pool. MultiNextPlacement takes rotations from
 * an explicit angle list and/or steps them by stepAngle. It fills slots of arrFor_placement as a
 * ring, hands them to NextPlacementPool workers, then collects finished slots and keeps the best
 * by BestPosition. The caller and the workers share each slot's inThread and inNfp flags, read
 * under locker. The winner ends up in positionOld, positionOne and the ref arguments, and
 * AddPlacement passes it on through slot 0.
 */
namespace RalneVo.ClsShape.CadShapeDef
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Linq;
	using RalneVo.ClsShape.CadClipper;
	using RalneVo.ClsShape.GeometryUtil;
	using Integer = System.Int32;

	internal partial class ThreadPlacement
	{
		/// <summary>
		/// Thread-pool entry for one slot. The flags are raised again under the lock, and both are
		/// cleared together only after the placement call returns, so the caller's polling sees the
		/// slot busy for the whole run. FirstPlacement is chosen while nothing is placed yet, as in
		/// the inline branch of MultiNextPlacement.
		/// </summary>
		private void NextPlacementPool(object stateInfo)
		{
			SetKillThread(1);

			// stateInfo is the boxed slot index queued by MultiNextPlacement.
			int										idx					= (Integer)stateInfo;

			lock (locker)
			{
				arrFor_placement[idx].inNfp		= true;
				arrFor_placement[idx].inThread	= true;
			}

			if (placements.Count == 0)
																FirstPlacement				(idx);
			else
																NextPlacement				(idx);

			lock (locker)
			{
				arrFor_placement[idx].inNfp		= false;
				arrFor_placement[idx].inThread	= false;
			}

			SetKillThread(-1);
		}

		/// <summary>
		/// Tries the part at several rotations and keeps the best placement. It returns true when a
		/// best was found, and then writes its rotation to rotUsed and its key index to idk_bin;
		/// pZero is overwritten by every new best. maxSteps and maxResult cap the rotation steps
		/// and the successful results, with 0 meaning no cap. viaOnFirstMulti ends list mode at its
		/// first success.
		/// </summary>
		private bool MultiNextPlacement(Integer pathSource, ref int idk_bin, ref IntPoint pZero, ref Integer rotUsed, bool CLpart, Integer stepAngle,
			Integer maxSteps, Integer maxResult, bool viaOnFirstMulti = false)
		{
			Integer											i_pathSource		= pathSource;
			IntPoint										pathUno				= default(IntPoint);
			bool											RecoverProblem		= false;
			// Cycle 0 always tries rotUsed itself, because none of the angle branches runs on that
			// cycle.
			Integer											rotAct				= rotUsed;															// first try;

			// placementUknow holds the best placement so far (source > 0 once set), and
			// placementWorst holds the placeOne of the same slot.
			ONE_PLACEMENT									placementUknow		= default(ONE_PLACEMENT);
			placementUknow.Initialize																	();
			ONE_PLACEMENT									placementWorst		= default(ONE_PLACEMENT);
			placementUknow.Initialize																	();
			ONE_KEY											ok					= new ONE_KEY();

			finalNfpBest																				= null;
			indexNfpBest																				= -1;

			// polyAnglesOK is a newline-delimited list of rotations that placed. The leading "\n"
			// lets a search for "\n"+angle+"\n" match whole numbers only.
			this.arrFor_parts[this.IDXpart].polyAnglesOK												= "\n";
			Integer											nposFound			= 0;
			// giroMulti accumulates how far the rotation has been stepped; the stop tests compare
			// it with a half turn and a full turn.
			giroMulti																					= 0;

			Integer											IDXlastOK			= 0;
			Integer											IDXpath				= 0;
			bool											isBestOfRec			= false;
			Integer											posInBest			= idk_bin;
			Integer											idkAct					= idk_bin;

			ok.Initialize(this._mainData.m_bin[this._idxBin].id, i_pathSource, true, 0, rotAct, false, CLpart);						

			// IdkAngle is the number of anglesMulti entries up to the last one that does not
			// normalise to zero. A value > 0 enables the explicit-angle list, which is walked from
			// its first entry, one per cycle, while IdkAngle counts down.
			Integer											IdkAngle			= System.Array.FindLastIndex(anglesMulti, i_ =>
			{
				double										ao					= ClassGeometry._angIntToDouble(i_);
				Integer										ai					= ClassGeometry._angDoubleToInt(ao, true, false);
				return										ai != 0;
			}) + 1;
			// IdkAngleLoop is the index of the last list entry used, or -1. When it is still >= 0
			// after IdkAngle reaches 0, the exit branch below runs once to leave list mode.
			Integer											IdkAngleLoop		= -1;
			bool											internalDoMulti		= IdkAngle > 0;
			Integer											cicliPossibili		= 0;
			// trovati records each list angle after AdjustForKnow, so the step loops can skip
			// rotations the list already tried.
			string											trovati				= "\n";
			// A step or a list switches on the thread-pool path. With neither, every trial runs
			// inline in slot 0, because counterplacement never moves.
			bool											useStepAngle		= stepAngle != 0 || IdkAngle > 0;
			// The slots form a ring: counterplacement is the next slot to fill and counter the
			// next to collect.
			Integer											NumItemMulti		= this.arrFor_placement.GetLength(0);
			Integer											counter				= 0;
			Integer											counterplacement	= 0;

			for (counter = 0; counter < this.arrFor_placement.GetLength(0); counter++)
				this.arrFor_placement[counter].Initialize();

			// nOKplace counts successes and nPlaceEsterni failures. nPlaceInterni counts
			// consecutive improvements of the best outside list mode.
			Integer											nOKplace			= 0;
			Integer											nPlaceEsterni		= 0;
			Integer											nPlaceInterni		= 0;
			counter = counterplacement = 0;
			Integer											IdxMultiItem		= 0;
			// IdxMultiItem counts slots that were launched and not yet collected. At maxPending a
			// collection pass runs without waiting for every worker.
			Integer											maxPending			= 5;
			// IdxPlacement counts slots ever filled and is never decreased.
			Integer											IdxPlacement		= 0;
			Integer											cycle				= 0;
			bool											Result				= false;

			// Each cycle picks a rotation, tries it and checks the stop tests. Once RecoverProblem
			// is set, the next cycle rebuilds the path at the best rotation and breaks when no
			// slot is pending. If it is set on cycle 0, the loop breaks at once.
			for (;; cycle++)
			{
				if (this.TimeStop)
																															break;

				/*  rotate path if angle specified */
				#region angle
				if (RecoverProblem)
				{
					// Recovery drops any remaining list angles.
					IdkAngle																			= 0;
					IdkAngleLoop																		= -1;
				}
				else if (cycle > 0 && IdkAngle > 0)
				{
					// Example: with the last non-zero entry at index 2, IdkAngle starts at 3, and
					// cycles 1, 2 and 3 use entries 0, 1 and 2.
					--IdkAngle;
					var												angMulti				= ClassGeometry._angIntToDouble(anglesMulti[++IdkAngleLoop]);
					angMulti																				= ClassGeometry._angDoubleToInt(angMulti, true, false);
					rotAct																				= (Integer)(angMulti);											// current angle (labeld startAngle)
					rotAct																				= this._mainData.m_parts[this.IDXpart].AdjustForKnow(rotAct);
					trovati																				+= rotAct + "\n";
				}
				#endregion angle
				else if (IdkAngleLoop >= 0)
				{
					// The list is exhausted. With no step angle, or with enough results, the best
					// rotation is restored and recovery begins; otherwise stepping restarts from
					// rotUsed.
					IdkAngleLoop																		= -1;
					internalDoMulti																		= false;

					if (stepAngle == 0 || (maxResult > 0 && nOKplace >= maxResult))													// NO stepAngle o nOKplace >= maxResult
					{
						giroMulti																		= (0);
						rotAct																			= placementUknow.source > 0 ? placementUknow.rotation : rotUsed;
						RecoverProblem																	= true;
					}
					else
					{
						rotAct																			= rotUsed;
						
						// Steps by |stepAngle| and skips rotations already in trovati, but stops
						// skipping once giroMulti reaches a full turn.
						while(true)
						{
							/*	rotate path if user don't required specific angle */

							var												angStep			= ClassGeometry._angIntToDouble(rotAct + System.Math.Abs(stepAngle));
							rotAct																		= ClassGeometry._angDoubleToInt(angStep, true, false);
							giroMulti																	+= System.Math.Abs(stepAngle);
							cicliPossibili++;
							Integer						IZrot				= trovati.IndexOf("\n" + rotAct.ToString() + "\n");
							if(IZrot<0 || giroMulti >= 36000)
								break;
						} 
					}
				}

				// A rotation that IsPlaceable rejects still passes through the bookkeeping below,
				// with idkAct set to -1.
				bool							IsPlaceb			= this.IsPlaceable(this.IDXpart, rotAct, CLpart);

				// On cycle 0 this block is skipped when path already has rotUsed, so idkAct stays
				// the caller's idk_bin. A rotated path is looked up among the population
				// placements, then in placeSingle, and is computed by ModifyOneAdam only if
				// neither holds it. New copies go into placeSingle except during recovery.
				if ((IsPlaceb && (cycle > 0 || !(path.rotation == rotAct))) || RecoverProblem)
				{
					IDXlastOK																			= this._population.placement.FindIndex(p_ => p_.source == i_pathSource && p_.rotation == rotAct);
					if (IDXlastOK >= 0)
						path																			= new ONE_ADAM(this._population.placement[IDXlastOK], true);
					else if (path.rotation != rotAct)
					{
						if (placeSingle != null && placeSingle.Count > 0)
							IDXlastOK																	= placeSingle.FindIndex(p_ => p_.source == i_pathSource && p_.rotation == rotAct);
						if (IDXlastOK >= 0)
							path																		= new ONE_ADAM(placeSingle[IDXlastOK], true);
						else
						{
							this.ModifyOneAdam											(ref path, rotAct, true);

							if(!RecoverProblem)
							{
								if(this.placeSingle == null)
									this.placeSingle										= new List<ONE_ADAM>();
								this.placeSingle.Add(new ONE_ADAM(path, true));
							}
						}
					}
					path.source																			= System.Math.Abs(path.source);

					// Recovery ends here once path holds the best rotation and no slot waits to be
					// collected.
					if (RecoverProblem && (!useStepAngle || IdxMultiItem == 0))
						break;

					ok.Initialize(this._mainData.m_bin[this._idxBin].id, i_pathSource, true, 0, rotAct, false, CLpart);
					idkAct																					= GetOneKey(ok);
				}

				if (!IsPlaceb)
					idkAct																					= -1;
				else if (idkAct < 0 && cycle > 0 && ResolOneNfpPair(ok, this._idxBin, this.IDXpart, 0))
					idkAct																					= GetOneKey(ok);

				if (this.TimeStop)
																															break;

				// pathUno is the first vertex of the path, or of its first user cluster for a
				// cluster part; it becomes the slot's pZero.
				if (!CLpart)
					pathUno.Set																			(path.poly.points[0].X, path.poly.points[0].Y);
				else
					pathUno.Set																			(path.poly.userCluster[0][0].X, path.poly.userCluster[0][0].Y);

				isPointRecovered																		= false;
				clipperPlaced																			= null;
				pathSourcePlaced																		= -1;

				bool											resultOk			= false;
				bool											insertOk			= false;

				if (!RecoverProblem)
				{
					/* fase processo parallelo */

					if (idkAct >= 0 || (useStepAngle && IdxPlacement > 0))
					{
						/* Parallelo */
						this.arrFor_placement[counterplacement].Initialize							();
						// A slot records part and rotation even without a key; such a slot is only
						// counted, not run, and the collection pass examines it like the others.
						this.arrFor_placement[counterplacement].pathSource							= i_pathSource;
						this.arrFor_placement[counterplacement].rotUsed								= rotAct;

						if (idkAct >= 0)
						{
							this.arrFor_placement[counterplacement].idk_bin							= idkAct;
							this.arrFor_placement[counterplacement].pZero							= new IntPoint(pathUno);
							this.arrFor_placement[counterplacement].CLpart							= CLpart;
							this.arrFor_placement[counterplacement].path							= new ONE_ADAM(path, true);
						}

						// Inline mode runs the trial on this thread and takes its return value as
						// the outcome.
						if (!useStepAngle)
																											/* fare FirstPlacement direttamente*/
																											resultOk																									= this.placements.Count == 0 ? this.FirstPlacement(counterplacement) : this.NextPlacement(counterplacement);
						else
						{
							if (idkAct >= 0)
							{
								this.arrFor_placement[counterplacement].inThread						= true;
								this.arrFor_placement[counterplacement].inNfp							= true;
								System.Threading.ThreadPool.QueueUserWorkItem(this.NextPlacementPool,	counterplacement);

								do																			// lo scambio deve avvenire in zona critica!!!
								{
									// Polls every 20 ms, reading inNfp under the lock; the worker
									// clears it at the latest when its placement call returns, so
									// launches are serialised up to that point.
									System.Threading.Thread.Sleep	(20);
																											resultOk																							= true;
									lock (this.locker)
																											resultOk																							= this.arrFor_placement[counterplacement].inNfp;
								} while (resultOk == true);

								// Advance the ring. Example: with 8 slots, filling slot 7 wraps
								// counterplacement to 0.
								IdxMultiItem++;
								counterplacement++;
								if (counterplacement >= NumItemMulti)
																											counterplacement																					= 0;

								IdxPlacement++;
								insertOk																= true;
							}
							else if (IdxPlacement > 0)
							{
								// Without a key nothing is queued, but the slot is still counted
								// so the collection pass reports this rotation.
								IdxMultiItem++;
								counterplacement++;
								if (counterplacement >= NumItemMulti)
																											counterplacement																					= 0;

								IdxPlacement++;
								insertOk																= true;
							}
						}
					}

					if (!insertOk)
					{
						// Reached for inline trials and for step-mode trials that could not be
						// queued; a false outcome marks the rotation as not placeable.
						if (!resultOk)
																											AddNoPlaceable(this.IDXpart, rotAct, CLpart);

						if (!useStepAngle)
						{
							if (resultOk)
							{
								nOKplace++;
								if (this.arrFor_parts[this.IDXpart].polyAnglesOK.IndexOf("\n" + this.arrFor_placement[counterplacement].rotUsed + "\n") < 0)
									this.arrFor_parts[this.IDXpart].polyAnglesOK					+= this.arrFor_placement[counterplacement].rotUsed + "\n";
							}
							else
							{
								nPlaceEsterni++;
								// Outside list mode, a failure right after an improvement ends the
								// search.
								if (!internalDoMulti && nPlaceInterni > 0)
									RecoverProblem													= true;
							}

							// When BestPosition(candidate, best) returns true the candidate is not
							// taken, the same test the collection pass uses.
							if (resultOk && placementUknow.source > 0 && BestPosition(this.arrFor_placement[counterplacement].placeOld, placementUknow))
							{
																											resultOk																							= false;
								/*  more non OK step happen before potential best position */
								if (nPlaceInterni >= 2)
																											RecoverProblem																						= true;
							}

							if (resultOk)
							{
								/* copy best result */
								placementUknow.Initialize												(this.arrFor_placement[counterplacement].placeOld);
								placementWorst.Initialize												(this.arrFor_placement[counterplacement].placeOne);
								isBestOfRec																= this.arrFor_placement[counterplacement].isPointRecovered;
								posInBest																= this.arrFor_placement[counterplacement].idk_bin;
								pZero																	= this.arrFor_placement[counterplacement].pZero;
								nposFound																= this.arrFor_placement[counterplacement].nposInBest;
								if (isSolutionRecovered)
									if (this.arrFor_placement[counterplacement].finalNfp != null && this.arrFor_placement[counterplacement].finalNfp.Count > 0)
									{
										finalNfpBest													= new List<List<IntPoint>>();
										for (IDXpath = 0; IDXpath < this.arrFor_placement[counterplacement].finalNfp.Count; IDXpath++)
											finalNfpBest.Add								(new List<IntPoint>(this.arrFor_placement[counterplacement].finalNfp[IDXpath]));
										indexNfpBest											= this.arrFor_placement[counterplacement].indexInNfp;
									}

								// Any trial that does not improve resets nPlaceInterni to 0.
								if (!internalDoMulti)
																											nPlaceInterni																						+= 1;				// Valori prima di Multi Percorsi
							}
							else
																											nPlaceInterni																						= 0;

							clipperPlaced																= null;
							pathSourcePlaced															= -1;
						}
						else
						{
							nPlaceEsterni++;
							clipperPlaced																= null;
							pathSourcePlaced															= -1;
						}
					}
					
					/* end fase processo parallelo */

					if (!internalDoMulti && stepAngle != 0)
					{
						// Next rotation. Example: from rotAct 0 with step s, if s is in trovati
						// the loop moves on to 2s, adding s twice to giroMulti and 2 to
						// cicliPossibili.
						while (true)
						{
							var											angStep				= ClassGeometry._angIntToDouble(rotAct + System.Math.Abs(stepAngle));
							rotAct																		= ClassGeometry._angDoubleToInt(angStep, true, false);
							giroMulti																	+= System.Math.Abs(stepAngle);
							cicliPossibili++;
							Integer							IZrot			= trovati.IndexOf("\n" + rotAct.ToString() + "\n");
							if(IZrot<0 || giroMulti >= ClassGeometry._angDoubleToInt(360d, false, false))
								break;
						} 
					}
				
					if (this.TimeStop)
						break;

					if (!RecoverProblem)
					{
						// Stop tests in order: a full turn; half a turn for a symmetric
						// non-cluster part; the maxSteps cap, or a timeout or half turn once a
						// best exists; maxResult; a first success in list mode; and, with nothing
						// launched, a small step past half a turn with under two successes, or
						// successes leading failures by three.
						double							angFullTurn				= ClassGeometry._angDoubleToInt(360d, false, false);

						if (giroMulti >= angFullTurn)
							RecoverProblem																= true;
						else
						{
							double							angHalfTurn			= ClassGeometry._angDoubleToInt(180d, false, false);

							if (giroMulti >= angHalfTurn && !CLpart && this._mainData.m_parts[this.IDXpart]._isSimmetric)
								RecoverProblem															= true;
							else if ((maxSteps > 0 && cicliPossibili >= maxSteps - 1) || ((this.TimeOut || giroMulti >= angHalfTurn) && placementUknow.source > 0))
							{
								RecoverProblem															= true;
								giroMulti																= 0;
							}
							else if (!internalDoMulti && maxResult > 0 && nOKplace >= maxResult)
							{
								RecoverProblem															= true;
								giroMulti																= 0;
							}
							else if (internalDoMulti && (viaOnFirstMulti && nOKplace > 0))
							{
								RecoverProblem															= true;
								giroMulti																= 0;
							}
							else if (!useStepAngle || IdxPlacement == 0)
							{
								if (giroMulti > angHalfTurn && System.Math.Abs(stepAngle) <= ClassGeometry._angDoubleToInt(45d, false, false) && nOKplace < 2)
								{
									// Only a single non-cluster part with AreaPerc at most 0.9
									// keeps turning here.
									if (!this.useSinglePart || CLpart || this._mainData.m_partsPolygon[this.IDXpartPoly].AreaPerc(false) > 0.9)
										RecoverProblem												= true;
								}

								if (nOKplace >= nPlaceEsterni + 3 && !usePlus_nesting)
									RecoverProblem													= true;

								if (RecoverProblem)
									giroMulti														= 0;
							}
						}
					}

					// A stop on cycle 0 with nothing launched leaves without a recovery cycle.
					if (RecoverProblem && cycle == 0 && (!useStepAngle || IdxPlacement == 0))
						break;

					if (RecoverProblem)
					{
						rotAct																			= placementUknow.source > 0 ? placementUknow.rotation : rotUsed;
					}

					// Inline mode, or step mode with nothing pending, skips the collection pass.
					if (!useStepAngle || IdxMultiItem == 0)
					{
						continue;
					}
				}

				#region finalFit
				/* final fit all result with thread */
				insertOk																				= false;

				// Waits for every worker when stopping, when half the slots are pending, or when
				// the list has run out with slots pending. Setting counterplacement to
				// NumItemMulti makes the pass read every slot from 0.
				if (RecoverProblem || IdxMultiItem >= (NumItemMulti / 2) || (IdxMultiItem > 0 && internalDoMulti && IdkAngle <= 0))
				{
					/* aspetto che si completino tutti i thread */

					while (true)
					{
						Integer						IdxQualcuno		= 0;
						lock (this.locker)
																											IdxQualcuno																							= System.Array.FindIndex(this.arrFor_placement, w_ => w_.inThread == true);
						if (IdxQualcuno < 0)
							break;

						System.Threading.Thread.Sleep(50);
					}																				// Necessario per sicurezza prima di reset a zero !!!

					insertOk																			= true;
					counter																				= 0;
					counterplacement																	= NumItemMulti;
				}

				// Without the full wait, the pass stops at the first slot still busy, so results
				// are taken in launch order.
				if (insertOk || IdxMultiItem >= maxPending)
				{
					/* esamino tutti i risultati previsti per ogni thread */
					while (true)
					{
						bool		stopOnFirst	= false;
						// The scan runs from counter toward counterplacement and wraps once past
						// the last slot; slots without a pathSource are skipped without moving
						// counter.
						Integer		nItemMulti	= counter;
						while (true)
						{
							if ((nItemMulti >= NumItemMulti && insertOk) || nItemMulti == counterplacement)
								break;

							if (nItemMulti >= NumItemMulti)
							{
																											nItemMulti																								= 0;
								if (nItemMulti == counterplacement)
																											break;
							}

							if (this.arrFor_placement[nItemMulti].pathSource > 0)
							{
								bool											SerializeNow		= true;
								lock (this.locker)
																											SerializeNow																							= this.arrFor_placement[nItemMulti].inThread;

								if (SerializeNow)
																											break;

								// A finished slot whose placeOld.source is 0 produced no
								// placement.
								if (this.arrFor_placement[nItemMulti].placeOld.source == 0)
								{
									AddNoPlaceable(this.IDXpart, this.arrFor_placement[nItemMulti].rotUsed, CLpart);	// impossible to place;
									nPlaceEsterni++;
									if (!internalDoMulti && nPlaceInterni > 0)
																											RecoverProblem																						= true;
									nPlaceInterni																							= 0;
								}
								else
								{
									/* completato job */
									nOKplace++;
									if (this.arrFor_parts[this.IDXpart].polyAnglesOK.IndexOf("\n" + this.arrFor_placement[nItemMulti].rotUsed + "\n") < 0)
										this.arrFor_parts[this.IDXpart].polyAnglesOK				+= this.arrFor_placement[nItemMulti].rotUsed + "\n";

									// The candidate replaces the best when no best exists or when
									// BestPosition does not favour the current best. Once
									// stopOnFirst is set, later results are only tallied.
									if (placementUknow.source == 0 || (!stopOnFirst && !BestPosition(this.arrFor_placement[nItemMulti].placeOld, placementUknow)))
									{
																											/* copy best result */
										placementUknow.Initialize					(this.arrFor_placement[nItemMulti].placeOld);
										placementWorst.Initialize					(this.arrFor_placement[nItemMulti].placeOne);
										isBestOfRec									= this.arrFor_placement[nItemMulti].isPointRecovered;
										posInBest									= this.arrFor_placement[nItemMulti].idk_bin;
										pZero										= this.arrFor_placement[nItemMulti].pZero;
										nposFound									= this.arrFor_placement[nItemMulti].nposInBest;

										if (isSolutionRecovered)
											if (this.arrFor_placement[nItemMulti].finalNfp != null && this.arrFor_placement[nItemMulti].finalNfp.Count > 0)
											{
												finalNfpBest						= new List<List<IntPoint>>();
												for (IDXpath = 0; IDXpath < this.arrFor_placement[nItemMulti].finalNfp.Count; IDXpath++)
													finalNfpBest.Add		(new List<IntPoint>(this.arrFor_placement[nItemMulti].finalNfp[IDXpath]));
												indexNfpBest						= this.arrFor_placement[nItemMulti].indexInNfp;
											}

										if (!internalDoMulti)
											nPlaceInterni							+= 1;				// Valori prima di Multi Percorsi
										else
										if (internalDoMulti && viaOnFirstMulti)
																											stopOnFirst																							= true;
									}
									else if (!stopOnFirst)
									{
										if (!RecoverProblem && placementUknow.source > 0 && nPlaceInterni >= 2)
											RecoverProblem							= true;
										nPlaceInterni								= 0;
									}

									if (stopOnFirst)
																											RecoverProblem																						= true;
								}

								// Each collected slot frees one pending count, is reset, and moves
								// counter on with the same wrap.
								if (IdxMultiItem > 0)
																											IdxMultiItem																						--;		// aggiorno i thread finiti

								this.arrFor_placement[nItemMulti].Initialize();
								counter++;																							// indice del prossimo risultato;
								if (counter >= NumItemMulti)
																											counter																								= 0;
							}
							nItemMulti++;
						}

						if (!RecoverProblem)
						{
							// With nothing pending, both ring indices return to 0 so the next
							// launches start at slot 0.
							if (IdxMultiItem == 0)
							{
								counter = counterplacement															= 0;
								nItemMulti																			= 0;
								for (; nItemMulti < this.arrFor_placement.GetLength(0); nItemMulti++)
																											this.arrFor_placement[nItemMulti].Initialize							();
							}
							else if (IdxMultiItem >= NumItemMulti - 2)
								continue;

							// The stop tests are applied again after collecting; any stop resets
							// giroMulti.
							if ((nOKplace >= nPlaceEsterni + 3 && !usePlus_nesting) || ((this.TimeOut || giroMulti >= ClassGeometry._angDoubleToInt(180d, false, false)) && placementUknow.source > 0))
								RecoverProblem																= true;
							else
							if (!internalDoMulti && maxResult > 0 && nOKplace >= maxResult)
								RecoverProblem																= true;
							else
							if (internalDoMulti && viaOnFirstMulti && nOKplace > 0)
								RecoverProblem																= true;
							else if (giroMulti > ClassGeometry._angDoubleToInt(180d, false, false) &&
									System.Math.Abs(stepAngle) <= ClassGeometry._angDoubleToInt(45d, false, false) &&	nOKplace < 2)
							{
								if (!this.useSinglePart || CLpart || this._mainData.m_partsPolygon[this.IDXpartPoly].AreaPerc(false) > 0.9)
									RecoverProblem															= true;
							}

							if (RecoverProblem)
								giroMulti																	= 0;
						}

						// A stop decided during a partial pass waits for all workers, then repeats
						// the pass over the whole ring. In list mode with viaOnFirstMulti it
						// leaves instead, and the end of the method resets the slots.
						if (!insertOk && RecoverProblem)
						{
							/* aspetto che finiscano tutti i thread avviati */
							while (true)
							{
								Integer												qualcuno		= 0;
								lock (this.locker)
																													qualcuno		= System.Array.FindIndex(this.arrFor_placement, w_ => w_.inThread == true);
                                if (qualcuno < 0)
									break;

								System.Threading.Thread.Sleep(50);
							}																			// Necessario per sicurezza prima di reset a zero !!!

							counter																	= 0;
							counterplacement														= NumItemMulti;
							insertOk																= true;										// Per ripetere la funzione;
							if (internalDoMulti && viaOnFirstMulti)
								break;
						}
						else
							break;
					}
				}

				if (RecoverProblem && cycle == 0)
					break;

				if (RecoverProblem)
				{
					// The next cycle rebuilds the path at the best rotation, or at rotUsed if
					// nothing placed.
					rotAct																				= placementUknow.source > 0 ? placementUknow.rotation : rotUsed;
				}
				#endregion finalFit
				continue;
			}

			// dispose objects;

			clipperPlaced																				= null;
			pathSourcePlaced																			= -1;
			// On a time stop, workers are awaited only in step mode, the only mode that queues
			// them. The slots are reset and the outcome is false.
			if (this.TimeStop)
			{
				if (useStepAngle)
				{
                    Integer							qualcuno;
                    while (true)
					{
						qualcuno																				= 0;
						lock (this.locker)
							qualcuno																			= System.Array.FindIndex(this.arrFor_placement, w_ => w_.inThread == true);
						if (qualcuno < 0)
							break;
						System.Threading.Thread.Sleep(50);
					}
				}
				for (counter = 0; counter < this.arrFor_placement.GetLength(0); (this.arrFor_placement[counter++]).Initialize())
				{
				}
				isPointRecovered																			= false;
				positionOld.Initialize()																	;
				positionOne.Initialize()																	;
				Result																						= false;
			}
			else
			{
				for (counter = 0; counter < this.arrFor_placement.GetLength(0); (this.arrFor_placement[counter++]).Initialize())
				{
				}
				// The best trial is published to positionOld and positionOne; when it exists, its
				// rotation, key index and nposFound go back to the caller.
				isPointRecovered																			= isBestOfRec;
				positionOld.Initialize																		(placementUknow);
				positionOne.Initialize																		(placementWorst);

				if (positionOld.source > 0)
				{
					rotUsed																					= positionOld.rotation;
					idk_bin																					= posInBest;
					nposInBest																				= nposFound;
				}
				Result																						= positionOld.source > 0;
			}

			return																														Result;
		}

		/// <summary>
		/// Passes a placement on through slot 0. The slot is reset and filled with the current
		/// path, positionOld and positionOne, then handed to the index-based AddPlacement with
		/// false. Its two ref outputs are discarded. No worker may hold slot 0 while this runs.
		/// </summary>
		private Integer AddPlacement(IntPoint pZero, Integer rotUsed, bool CLpart, bool addGrid)
		{
			Integer											idd					= 0;
			Integer											wdd					= 0;
			Integer											counterplacement	= 0;

			this.arrFor_placement[counterplacement].Initialize()																			;
			this.arrFor_placement[counterplacement].pathSource																				= positionOld.source;
			this.arrFor_placement[counterplacement].pZero																					= new IntPoint(pZero);
			this.arrFor_placement[counterplacement].rotUsed																					= rotUsed;
			this.arrFor_placement[counterplacement].CLpart																					= CLpart;
			this.arrFor_placement[counterplacement].bGrid																					= addGrid;
			this.arrFor_placement[counterplacement].path																					= new ONE_ADAM(path,								true);
			this.arrFor_placement[counterplacement].placeOld.																				Initialize(positionOld);
			this.arrFor_placement[counterplacement].placeOne.																				Initialize(positionOne);
			return																															AddPlacement(counterplacement, false, ref idd, ref wdd);
		}
	}
}
