namespace RalneVo.ClsShape.CadShapeDef
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using RalneVo.ClsShape.CadClipper;
	using RalneVo.ClsShape.GeometryUtil;

	/// <summary>
	/// Piazza la sequenza di un individuo sui fogli del gruppo, foglio dopo foglio: ogni pezzo va
	/// nel vertice del no-fit polygon finale (NFP interno del foglio meno l'unione degli NFP dei
	/// pezzi già piazzati) che dà l'ingombro più compatto verso l'angolo di partenza.
	/// </summary>
	internal partial class ThreadPlacement
	{
		/// <summary> Un tentativo di piazzamento (un pezzo a una rotazione), eseguibile nel ThreadPool </summary>
		internal struct FOR_PLACEMENT
		{
			internal bool inNfp;
			internal bool inThread;
			internal bool CLpart;
			internal bool bGrid;
			internal bool isPointRecovered;
			internal int pathSource;
			internal int rotUsed;
			internal int idk_bin;
			internal int nposInBest;
			internal int indexInNfp;
			internal IntPoint pZero;
			internal ONE_ADAM path;
			internal ONE_PLACEMENT placeOld;
			internal ONE_PLACEMENT placeOne;
			internal List<List<IntPoint>> finalNfp;

			internal void Initialize()
			{
				this = default(FOR_PLACEMENT);
				idk_bin = -1;
				indexInNfp = -1;
			}
		}

		internal struct FOR_PART
		{
			internal string polyAnglesOK;
		}

		readonly object locker = new object();
		FOR_PLACEMENT[] arrFor_placement;
		FOR_PART[] arrFor_parts;
		ListaPlacement placements;
		List<List<IntPoint>> finalNfpBest;
		int indexNfpBest;
		int giroMulti;
		int IDXpart;
		int IDXpartPoly;
		int _idxBin;
		int _IDga;
		ProjectData _mainData;
		SingleGroup _sg;
		ThreadWork _owner;
		int[] anglesMulti = new int[0];
		ONE_ADAM path;
		ONE_POPULATION _population;
		List<ONE_ADAM> placeSingle;
		bool isPointRecovered;
		bool isSolutionRecovered;
		List<List<IntPoint>> clipperPlaced;
		int pathSourcePlaced;
		bool useSinglePart;
		bool usePlus_nesting;
		ONE_PLACEMENT positionOld;
		ONE_PLACEMENT positionOne;
		int nposInBest;
		int countKillThread;
		readonly List<long> noPlaceable = new List<long>();

		internal ThreadPlacement(ThreadWork owner, ref ProjectData mainData, int IDgroup, int IDga)
		{
			_owner = owner;
			_mainData = mainData;
			_sg = mainData.m_allGroup[IDgroup];
			_IDga = IDga;
			_population = _sg.GA[IDga];
			useSinglePart = _sg._singlePart;
			usePlus_nesting = _sg.plusNesting;
			arrFor_placement = new FOR_PLACEMENT[Math.Max(4, 2 * _sg.numProcessor)];
			arrFor_parts = new FOR_PART[mainData.m_parts.Count];
		}

		bool TimeStop
		{
			get { return _owner.TimeStop; }
		}
		bool TimeOut
		{
			get { return _owner.TimeOut; }
		}
		internal int CountKillThread
		{
			get { return countKillThread; }
		}
		void SetKillThread(int delta)
		{
			Interlocked.Add(ref countKillThread, delta);
		}

		/// <summary>
		/// Piazza tutta la sequenza e scrive nell'individuo la soluzione e la sua fitness:
		/// (area dei fogli pieni + ingombro usato dell'ultimo) / area del foglio più grande,
		/// più 2 per ogni copia richiesta rimasta fuori (le extra non pesano).
		/// </summary>
		internal bool Placement()
		{
			List<ListaPlacement> solution = new List<ListaPlacement>();
			List<int> todo = new List<int>();
			for (int i = 0; i < _population.placement.Count; i++)
				todo.Add(i);
			double maxBin = 0, lastUsed = 0, areaFull = 0;
			ONE_FITTNES fit = default(ONE_FITTNES);

			for (int nb = 0; nb < _mainData.m_binPolygon.Count && todo.Count > 0 && !TimeStop; nb++)
			{
				Polygon bin = _mainData.m_binPolygon[nb];
				if (bin._group != _sg._group) continue;
				_idxBin = _mainData.m_bin.FindIndex(b => b.id == bin.source);
				if (_idxBin < 0) continue;
				double areaBin = Math.Abs(bin.areaPoints) / _mainData.config.ClipScaleArea;
				maxBin = Math.Max(maxBin, areaBin);
				for (int rep = 0; rep < _mainData.m_bin[_idxBin]._numRes && todo.Count > 0 && !TimeStop; rep++)
				{
					placements = new ListaPlacement(bin.source);
					noPlaceable.Clear();
					for (int k = 0; k < todo.Count && !TimeStop; k++)
					{
						if (PlaceOne(todo[k]))
							todo.RemoveAt(k--);
					}
					if (TimeStop || placements.Count == 0)
						break;
					ComputeSheet(placements);
					ListaPlacement prev = solution.Count > 0 ? solution[solution.Count - 1] : null;
					if (prev != null && prev.source == placements.source && SameSheet(prev, placements))
						prev.numItem++;
					else
						solution.Add(placements);
					fit.items_bin++;
					fit.items_placed += placements.Count;
					fit.areaBin += areaBin;
					fit.areaPlacement += placements.areaPlaced;
					fit.areaNetPlacement += placements.areaNetPlaced;
					areaFull += lastUsed;
					lastUsed = areaBin;
					if (todo.Count == 0)
						lastUsed = placements.areaPlaced;
				}
			}
			if (TimeStop || solution.Count == 0)
				return false;

			// copie richieste rimaste fuori
			foreach (OnePart part in _mainData.m_parts)
			{
				if (part.id <= 0 || part._group != _sg._group || part._numRes <= 0) continue;
				int placed = 0;
				foreach (ListaPlacement lp in solution)
					placed += lp.numItem * lp.FindAll(p => p.source == part.id).Count;
				fit.items_missing += Math.Max(part._numRes - placed, 0);
			}
			fit.ComputePerc();
			fit.fittnes = (areaFull + lastUsed) / Math.Max(maxBin, 1e-9) + 2 * fit.items_missing;
			_population.popFittnes = fit;
			_population.solution = solution;
			return true;
		}

		/// <summary> Prova a piazzare l'elemento i della sequenza sul foglio corrente </summary>
		bool PlaceOne(int i)
		{
			ONE_ADAM adam = _population.placement[i];
			int rotUsed = _population.rotation[i];
			IDXpart = _mainData.m_parts.FindIndex(p => p.id == adam.source);
			IDXpartPoly = _mainData.m_partsPolygon.FindIndex(p => p.source == adam.source);
			if (IDXpart < 0 || IDXpartPoly < 0 || !IsPlaceable(IDXpart, rotUsed, false))
				return false;
			if (adam.poly == null || adam.rotation != rotUsed)
				ModifyOneAdam(ref adam, rotUsed, false);
			_population.placement[i] = adam;
			path = new ONE_ADAM(adam, true);

			ONE_KEY key = new ONE_KEY();
			key.Initialize(_mainData.m_bin[_idxBin].id, adam.source, true, 0, rotUsed, false, false);
			int idk_bin = GetOneKey(key);
			if (idk_bin < 0 && ResolOneNfpPair(key, _idxBin, IDXpart, 0))
				idk_bin = GetOneKey(key);
			if (idk_bin < 0)
			{
				AddNoPlaceable(IDXpart, rotUsed, false);
				return false;
			}

			// con use_OptiPlace le rotazioni ammesse vengono provate tutte
			OnePart part = _mainData.m_parts[IDXpart];
			double step = 0;
			if (_population.use_OptiPlace && !part._isCircle)
			{
				if (part._rotate == OnePart_rot.ROT_90)
					step = part._rotate180 ? 180 : 90;
				else if (part._rotate == OnePart_rot.ROT_ANY)
					step = 360.0 / Math.Max((int)_sg.config.use_rotations, 1);
			}
			int stepAngle = step > 0 ? ClassGeometry._angDoubleToInt(step, false, false) : 0;
			int maxSteps = step > 0 ? (int)Math.Round(360 / step) : 1;
			IntPoint pZero = new IntPoint(path.poly.points[0]);
			if (!MultiNextPlacement(adam.source, ref idk_bin, ref pZero, ref rotUsed, false, stepAngle, maxSteps, 0))
				return false;
			AddPlacement(pZero, rotUsed, false, false);
			// la rotazione migliore resta all'individuo
			_population.rotation[i] = rotUsed;
			if (path.rotation == rotUsed)
				_population.placement[i] = new ONE_ADAM(path, true);
			return true;
		}

		/// <summary> Primo pezzo del foglio: il NFP finale è il solo NFP interno </summary>
		bool FirstPlacement(int slot)
		{
			return NextPlacement(slot);
		}

		/// <summary>
		/// Calcola per lo slot il NFP finale e vi sceglie la posizione migliore (placeOld), con la
		/// prima trovata in placeOne.
		/// </summary>
		bool NextPlacement(int slot)
		{
			FOR_PLACEMENT fp = arrFor_placement[slot];
			fp.placeOld.Initialize();
			fp.placeOne.Initialize();
			fp.finalNfp = null;
			List<List<IntPoint>> inner = _sg.GetNfp(fp.idk_bin);
			List<List<IntPoint>> final = inner;
			bool bOk = inner != null && fp.path != null;
			if (bOk && placements.Count > 0)
			{
				Clipper clipper = new Clipper(0);
				clipper.AddPaths(inner, PolyType.ptSubject, true);
				ONE_KEY key = new ONE_KEY();
				foreach (ONE_PLACEMENT pl in placements)
				{
					key.Initialize(pl.source, fp.pathSource, false, pl.rotation, fp.rotUsed, pl.CLpart, fp.CLpart);
					int idx = GetOneKey(key);
					if (idx < 0 && ResolOneNfpPair(key, _idxBin, IDXpart, 0))
						idx = GetOneKey(key);
					List<List<IntPoint>> nfp = _sg.GetNfp(idx);
					if (nfp == null)
					{
						bOk = false;
						break;
					}
					foreach (List<IntPoint> pn in nfp)
						clipper.AddPath(pn.ConvertAll(p => new IntPoint(p.X + pl.X, p.Y + pl.Y)), PolyType.ptClip, true);
				}
				final = new List<List<IntPoint>>();
				if (bOk)
					bOk = clipper.Execute(ClipType.ctDifference, final, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
			}
			if (bOk && !TimeStop)
			{
				IntRect bPath = ClipperBase.GetBounds(fp.path.poly.points);
				IntRect bPlaced = PlacedBounds();
				IntRect bBin = _mainData.m_binPolygon.Find(b => b.source == _mainData.m_bin[_idxBin].id)._bounds;
				ONE_PLACEMENT cand = default(ONE_PLACEMENT);
				for (int n = 0; n < final.Count; n++)
				{
					for (int v = 0; v < final[n].Count; v++)
					{
						cand.source = fp.pathSource;
						cand.rotation = fp.rotUsed;
						cand.CLpart = fp.CLpart;
						cand.X = final[n][v].X - fp.pZero.X;
						cand.Y = final[n][v].Y - fp.pZero.Y;
						cand.bounds = new IntRect(bPath.left + cand.X, bPath.top + cand.Y, bPath.right + cand.X, bPath.bottom + cand.Y);
						cand.fitValue = Score(cand.bounds, bPlaced, bBin);
						if (fp.placeOne.source == 0)
							fp.placeOne.Initialize(cand);
						if (fp.placeOld.source == 0 || BestPosition(fp.placeOld, cand) && cand.fitValue < fp.placeOld.fitValue)
						{
							fp.placeOld.Initialize(cand);
							fp.nposInBest = v;
							fp.indexInNfp = n;
						}
					}
				}
				// un pezzo sta nel foro di un pezzo piazzato se il suo contorno ricade in un
				// contorno interno di quel pezzo (ruotato e traslato come è stato piazzato)
				fp.isPointRecovered = fp.placeOld.source > 0 && placements.Exists(pl =>
					pl.bounds.left <= fp.placeOld.bounds.left && pl.bounds.right >= fp.placeOld.bounds.right &&
					pl.bounds.bottom <= fp.placeOld.bounds.bottom && pl.bounds.top >= fp.placeOld.bounds.top &&
					InHole(pl, fp.path.poly.points.ConvertAll(p => new IntPoint(p.X + fp.placeOld.X, p.Y + fp.placeOld.Y))));
				fp.placeOld.inIsle = fp.isPointRecovered;
				if (isSolutionRecovered)
					fp.finalNfp = final;
			}
			arrFor_placement[slot] = fp;
			return fp.placeOld.source > 0;
		}

		/// <summary> true se il contorno pts cade per più di metà della sua area nei fori del pezzo piazzato pl </summary>
		bool InHole(ONE_PLACEMENT pl, List<IntPoint> pts)
		{
			Polygon pg = _mainData.m_partsPolygon.Find(p => p.source == pl.source);
			if (pg == null || !pg.AreChildren())
				return false;
			Clipper clipper = new Clipper(0);
			clipper.AddPath(pts, PolyType.ptSubject, true);
			foreach (List<IntPoint> ch in pg.children)
				clipper.AddPath(ClassGeometry.RotatePolygon(ch, ClassGeometry._angIntToDouble(pl.rotation)).ConvertAll(p => new IntPoint(p.X + pl.X, p.Y + pl.Y)), PolyType.ptClip, true);
			List<List<IntPoint>> common = new List<List<IntPoint>>();
			double area = 0;
			if (clipper.Execute(ClipType.ctIntersection, common, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
				foreach (List<IntPoint> c in common)
					area += Math.Abs(Clipper.Area(c, false));
			return area > Math.Abs(Clipper.Area(pts, false)) / 2;
		}

		IntRect PlacedBounds()
		{
			IntRect r = new IntRect(long.MaxValue, long.MinValue, long.MinValue, long.MaxValue);
			foreach (ONE_PLACEMENT pl in placements)
			{
				r.left = Math.Min(r.left, pl.bounds.left);
				r.right = Math.Max(r.right, pl.bounds.right);
				r.bottom = Math.Min(r.bottom, pl.bounds.bottom);
				r.top = Math.Max(r.top, pl.bounds.top);
			}
			return r;
		}

		/// <summary>
		/// Punteggio della posizione (più basso = migliore): ingombro dei pezzi misurato
		/// dall'angolo di partenza, con peso doppio nella direzione di avanzamento, più la
		/// distanza del pezzo dall'angolo; con use_BestCenter anche la distanza dal centro dei
		/// pezzi già piazzati.
		/// </summary>
		double Score(IntRect b, IntRect placed, IntRect bin)
		{
			bool left = _population.corner <= 1 || _population.corner > 3;
			bool bottom = _population.corner <= 0 || _population.corner == 2 || _population.corner > 3;
			double ex = left ? Math.Max(b.right, placed.right) - bin.left : bin.right - Math.Min(b.left, placed.left);
			double ey = bottom ? Math.Max(b.top, placed.top) - bin.bottom : bin.top - Math.Min(b.bottom, placed.bottom);
			double dx = left ? b.left - bin.left : bin.right - b.right;
			double dy = bottom ? b.bottom - bin.bottom : bin.top - b.top;
			double score = _population.direction == (short)NordeLia.Nesting.DIRECTION_TYPE.DIP_FRONT
				? 2 * ex + ey + 0.1 * (2 * dx + dy) : 2 * ey + ex + 0.1 * (2 * dy + dx);
			if (_population.use_BestCenter && placements.Count > 0)
				score += 0.5 * Math.Sqrt(Math.Pow((b.left + b.right - placed.left - placed.right) * 0.5, 2) + Math.Pow((b.bottom + b.top - placed.bottom - placed.top) * 0.5, 2));
			return score;
		}

		/// <summary> true se la posizione b vale almeno quanto a </summary>
		bool BestPosition(ONE_PLACEMENT a, ONE_PLACEMENT b)
		{
			return b.fitValue <= a.fitValue;
		}

		bool IsPlaceable(int idxPart, int rot, bool CLpart)
		{
			return !noPlaceable.Contains(KeyNoPlaceable(idxPart, rot, CLpart));
		}

		/// <summary> Il pezzo a quella rotazione non entra più nel foglio corrente </summary>
		void AddNoPlaceable(int idxPart, int rot, bool CLpart)
		{
			long k = KeyNoPlaceable(idxPart, rot, CLpart);
			lock (locker)
				if (!noPlaceable.Contains(k)) noPlaceable.Add(k);
		}

		static long KeyNoPlaceable(int idxPart, int rot, bool CLpart)
		{
			return ((long)idxPart << 33) | ((long)(rot & 0xFFFFFFFF) << 1) | (CLpart ? 1L : 0L);
		}

		/// <summary> Porta l'elemento alla rotazione rot (con copy su una copia nuova) </summary>
		void ModifyOneAdam(ref ONE_ADAM adam, int rot, bool copy)
		{
			ONE_ADAM one = copy ? new ONE_ADAM(adam, false) : adam;
			one.rotation = rot;
			one.poly = ClassGeometry.RotatePolygon(_mainData.m_partsPolygon[IDXpartPoly], ClassGeometry._angIntToDouble(rot));
			adam = one;
		}

		int GetOneKey(ONE_KEY key)
		{
			return _sg.FindNfp(key);
		}

		/// <summary>
		/// Calcola subito un no-fit polygon mancante (nThread &gt; 0: su un thread proprio, atteso).
		/// Un NFP interno senza soluzione sul foglio idxBin rende il pezzo non piazzabile lì.
		/// </summary>
		bool ResolOneNfpPair(ONE_KEY key, int idxBin, int idxPart, int nThread)
		{
			if (_sg.IsNfpFailed(key))
				return false;
			ThreadNfp tn = new ThreadNfp(ref _mainData);
			tn.Initialize(nThread > 0, _sg._group, _IDga, key, _mainData.IsTrace);
			tn.StartThread();
			while (tn.IsActive)
			{
				if (TimeStop) tn.TimeStop = true;
				Thread.Sleep(1);
			}
			if (_sg.StoreNfp(tn))
				return true;
			if (key.inside && key.A == _mainData.m_bin[idxBin].id && _sg.IsNfpFailed(key))
				AddNoPlaceable(idxPart, key.Brotation, key.Bpair);
			return false;
		}

		/// <summary>
		/// Aggiunge al foglio la posizione dello slot, che poi si libera (salvo bKeepSlot). idd è
		/// la posizione del nuovo pezzo, wdd quanti ne sono stati messi; torna i pezzi del foglio.
		/// </summary>
		int AddPlacement(int slot, bool bKeepSlot, ref int idd, ref int wdd)
		{
			FOR_PLACEMENT fp = arrFor_placement[slot];
			wdd = 0;
			idd = -1;
			if (fp.placeOld.source <= 0)
				return placements.Count;
			fp.placeOld.inIsle = isPointRecovered;
			placements.Add(fp.placeOld);
			idd = placements.Count - 1;
			wdd = 1;
			nposInBest = fp.nposInBest;
			if (!bKeepSlot)
				arrFor_placement[slot].Initialize();
			return placements.Count;
		}

		/// <summary> Ingombro, aree e sfrido di un foglio piazzato (unità del disegno) </summary>
		void ComputeSheet(ListaPlacement lp)
		{
			IntRect r = PlacedBounds();
			double scale = _mainData.config.clipperScale;
			lp.rctPlaced = new DoublePoint(r.Width / scale, r.Height / scale);
			lp.areaPlaced = lp.rctPlaced.X * lp.rctPlaced.Y;
			lp.areaNetPlaced = 0;
			foreach (ONE_PLACEMENT pl in lp)
			{
				Polygon pg = _mainData.m_partsPolygon.Find(p => p.source == pl.source);
				lp.areaNetPlaced += (Math.Abs(pg.areaPoints) - pg.areaChild) / _mainData.config.ClipScaleArea;
			}
			lp.scrupInPerc = lp.areaPlaced > 0 ? 100 * (lp.areaPlaced - lp.areaNetPlaced) / lp.areaPlaced : 0;
		}

		static bool SameSheet(ListaPlacement a, ListaPlacement b)
		{
			if (a.Count != b.Count) return false;
			for (int i = 0; i < a.Count; i++)
				if (a[i].source != b[i].source || a[i].rotation != b[i].rotation || a[i].X != b[i].X || a[i].Y != b[i].Y)
					return false;
			return true;
		}
	}
}
