using System;
using System.Collections.Generic;
using System.Linq;
using RalneVo.CadGeos;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>  Конфигурация настроек</summary>
    internal struct ST_CONFIG
    {
        /// <summary> int unit: единицы измерения: 0-mm, 1-inch; </summary>
        internal short unit;
        /// <summary> bool bNestMix: при наложении разных деталей </summary>
        internal bool bNestMix;
        /// <summary> double spacing: расстояние между деталями; </summary>
        internal double spacing;
        /// <summary> double border: отступ от внешнего контура
        /// если все дополнительные отступы равны обычному отступу,
        /// то дополнительный заполняется нулями borderL=0, borderR=0, borderB=0, borderT=0
        /// </summary>
        internal double border;
        internal double borderL;
        internal double borderR;
        internal double borderB;
        internal double borderT;
        /// <summary> bool bRctMinimize: сохранять исходный размер области оптимизации </summary>
        internal bool bRctMinimize;
        /// <summary> int direction: направление подачи: 0-справа, 1-сверху, 2-слева, 3-снизу;  </summary>
        internal short direction;
        /// <summary> int corner: угол начала симметрии: 0-левый+нижний, 1-левый+верхний,
        /// 2-правый+нижний, 3-правый+верхний  </summary>
        internal short corner;
        internal bool BorderIsMulti
        {
            get
            {
                // When all four side borders are at or below eps_quote, a single uniform border
                // applies. Otherwise the result is true if any side differs from border by more
                // than eps_quote.
                if (borderL <= eps_quote && borderR <= eps_quote &&
                    borderB <= eps_quote && borderT <= eps_quote) // все нули == одинаково
                    return false;
                if (Math.Abs(border - borderL) > eps_quote) return true;
                if (Math.Abs(border - borderR) > eps_quote) return true;
                if (Math.Abs(border - borderB) > eps_quote) return true;
                if (Math.Abs(border - borderT) > eps_quote) return true;
                return false;
            }
        }
        /// <summary> bool isPartTool: признак режущего инструмента </summary>
        internal bool isPartTool;
        /// <summary> double min_fiTool: ширина реза инструмента </summary>
        internal double min_fiTool;
        /// <summary>
        /// Areas in clipper units grow with the square of the scale. With the default 100000 this
        /// is 10^10 per square unit.
        /// </summary>
        internal long ClipScaleArea { get { return clipperScale * clipperScale; } }
        /// <summary>
        /// A corner value outside 0..3 is treated as left and bottom, the same as 0.
        /// </summary>
        internal bool IsCornerLeft { get { return corner <= 1 || corner > 3; } }
        internal bool IsCornerRight { get { return corner == 2 || corner == 3; } }
        internal bool IsCornerBottom { get { return corner <= 0 || corner == 2 || corner > 3; } }
        internal bool IsCornerTop { get { return corner == 1 || corner == 3; } }

        /// <summary> double conv_fat: коэффициент разбиения контуров; </summary>
        internal double conv_fat;
        /// <summary> double eps_quote: применяемая точность при оценке координат в мм (0.01 мм) </summary>
        internal double eps_quote;
        internal double curveTolerance;
        internal double miterLimit;
        internal bool dimToDirection;
        internal short crossoverRate;
        internal short crossoverSelect;
        internal bool mutationPosition;
        internal short fittnesLow;
        internal long clipperScale;
        internal short polulationTry;
        internal double eps_clip;
        internal double distance_clean;
        internal Random rdn;
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="bInitAll">if set to <c>true</c> [b initialize all].</param>
        internal void Initialize(bool bInitAll = true)
        {
            // With bInitAll false, the user layout settings (unit, spacing, borders, feed
            // direction, corner, tool) are kept, and only engine tuning values and the generator
            // are reset.
            if (bInitAll)
            {
                unit = 0;
                bNestMix = false;
                spacing = 0;
                border = 0;
                borderL = 0;
                borderR = 0;
                borderB = 0;
                borderT = 0;
                direction = 0;
                corner = 0;
                bRctMinimize = false;
                min_fiTool = 0;
                isPartTool = false;
            }
            conv_fat = 1;
            eps_quote = 0.01;
            curveTolerance = 0.3;
            miterLimit = 20;
            dimToDirection = false;
            clipperScale = 100000;
            polulationTry = 20;
            fittnesLow = 10;
            crossoverRate = 90;
            crossoverSelect = 0;
            mutationPosition = false;
            // This is in scaled clipper units: 0.01 * 100000 = 1000. It must be computed after
            // eps_quote and clipperScale.
            eps_clip = eps_quote * clipperScale;
            distance_clean = 1.415;
            // Each call replaces the generator, so its sequence restarts from a new time-based
            // seed.
            rdn = new Random();
        }
        /// <summary> Корректирует значения полей конфигурации согласно текущим значениям полей
        /// unit.clipperScale - изменяется само на 100000 при 0-вариантом значении (MM)
        /// или 1000000 при 1-вариантом значении (INCH)
        /// Если конверсионный коэффициент conv_fat больше 1.5, то clipperScale умножается на conv_fat
        /// eps_quote - изменяется само на 0.01 при 0-вариантом значении (MM)
        /// или 0.01/MyMath.InchMM при 1-вариантом значении (INCH)
        /// curveTolerance - изменяется само на 0.3 при 0-вариантом значении (MM)
        /// или 0.3/MyMath.InchMM при 1-вариантом значении (INCH)
        /// eps_clip увеличивается в clipperScale раз (=eps_quote*clipperScale)
        /// distance_clean - соответственно = 1.415.
        ///  При conv_fat больше 1.5, и меньше 20, распределяется=  1.415*10
        /// border - равен наибольшему из borderL, borderR, borderB, borderT, если он больше eps_quote,
        ///  иначе border больше eps_quote становится отступом каждой стороны, а если нет, все отступы обнуляются.
        /// </summary>
        internal void Validate()
        {
            // Order matters here: clipperScale and eps_quote must be set before eps_clip is
            // derived from them.
            clipperScale = (unit == 0) ? 100000 : 1000000;
            if (conv_fat > 1.5)
                clipperScale *= (long)conv_fat;
            eps_quote = (unit == 0) ? 0.01 : 0.01 / MyMath.InchMM;
            curveTolerance = (unit == 0) ? 0.3 : 0.3 / MyMath.InchMM;
            eps_clip = eps_quote * clipperScale;
            distance_clean = 1.415;
            // For example, conv_fat 4 gives a distance_clean of 14.15. At 20 or above it stays at
            // 1.415.
            if (conv_fat > 1.5 && conv_fat < 20)
            {
                distance_clean *= 10;
            }
            double b = Math.Max(borderL, borderR);
            double b1 = Math.Max(borderB, borderT);
            b = Math.Max(b, b1);
            // border takes the largest side border. If no side exceeds eps_quote, a uniform border
            // above eps_quote becomes the border of every side; otherwise border is reset to 0
            // together with all sides.
            if (b > eps_quote)
            {
                border = b;
            }
            else if (border > eps_quote)
            {
                borderL = borderR = borderB = borderT = border;
            }
            else
            {
                border = 0;
                borderL = 0;
                borderR = 0;
                borderB = 0;
                borderT = 0;
            }
        }
    }

    /// <summary>Параметры конфигурации группы</summary>
    internal struct GROUP_CONFIG
    {
        /// <summary>short populationSize: &lt= 100, &gt=10; </summary>
        internal short populationSize;
        /// <summary>short mutationRate: &lt= 50, &gt=10; </summary>
        internal short mutationRate;
        /// <summary>short confirmes: &lt= 100, &gt=1; </summary>
        internal short confirmes;
        /// <summary>short use_rotations; </summary>
        internal short use_rotations;
        /// <summary>bool isPartTool: признак режущего инструмента </summary>
        internal bool isPartTool;
        /// <summary>double min_fiTool: ширина реза инструмента </summary>
        internal double min_fiTool;
        internal void Initialize()
        {
            populationSize = 10;
            confirmes = 5;
            mutationRate = 20;
            use_rotations = 4;
            isPartTool = false;
            min_fiTool = 0;
        }
        internal short AdapteMutation(bool setDefault, double valMult)
        {
            if (setDefault)
            {
                mutationRate = 20;
            }
            else
            {
                // The new rate is the current rate times valMult, passed through MinMax with
                // bounds 10 and 50, the range stated for the field. Repeated calls compound: 20 *
                // 1.5 gives 30, and a second call gives 45.
                mutationRate = (short)ClassCommon.ClassUtily.MinMax(valMult * mutationRate, 10, 50);
            }
            return mutationRate;
        }
    }
    /// <summary>
    /// Поля технологической привязки и геометрии инструмента
    /// записываются структурой XML
    /// </summary>
    internal class OneTec
    {
        internal double _fiTec;
        internal double _fiTool;
        internal bool _joinType;
    }
    /// <summary> Один список - самый верхний контур, вариант со встроенной структурой технологической привязки </summary>
    internal class OneListDoublePoint : List<RalneVo.ClsShape.CadClipper.DoublePoint>
    {
        internal OneTec _pointsTec;
        internal OneListDoublePoint() : base()
        {
            _pointsTec = new OneTec();
        }
        internal OneListDoublePoint(OneListDoublePoint ot) : base()
        {
            _pointsTec = new OneTec();
            // The freshly created OneTec is replaced, so the copy shares the same OneTec instance
            // as the source. A change through either list shows in both.
            _pointsTec = ot._pointsTec;
            AddRange(ot);
        }
    }
}
