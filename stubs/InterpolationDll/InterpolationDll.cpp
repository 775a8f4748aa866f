// Stand-in for the interpolation library InterpolationDll.dll / InterpolationDllx64.dll (outside code, not part
// of this project) that the curve, polar and WTP series call (Velnonor1DInterpSerie.cs, Velnonor2DInterpVertSerie.cs,
// VelnonorWtpInterpSerie.cs, VelnonorWtpInterpVertSerie.cs). Built with g++, so the functions below carry the
// mangled names the DllImports give as entry points; build-and-test.sh builds it beside the program under both
// library names.
//
// Text in, text out: lines split by '\n', fields by '\t', '.' decimals. Each function returns its answer and puts
// its byte length in *len; the answer stays valid until the next call. The answer holds the x values on its first
// line and the y values on its second (GetWTP*: the row's TWS on the second line, y on the third).
//   1D     x values on the first line, y values on the second; nX points from the first x to the last.
//   2DRow, WTPRow  a table whose lines start with their key (lines whose first field is no number, such as a
//          header, are skipped): field `row` of every line over the keys, nY points.
//   WTP    lines "TWS  y x  y x ...": each line's (x, y) points; nY lines at TWS levels from the first line's
//          to the last, each blended from the two lines around it, nX points each.
// Interpolation: linear; cubic spline (natural ends, or the end slopes D1 and D2 when bDerivates); polar: x is an
// angle in degrees and y a radius, and the spline runs through the points in the plane, so the curve is smooth on
// a polar chart.
#include <algorithm>
#include <cmath>
#include <locale>
#include <sstream>
#include <string>
#include <utility>
#include <vector>

namespace
{
	typedef std::vector<double> Vec;
	typedef std::vector<std::string> Fields;
	typedef std::vector<std::pair<double, double> > Knots;

	enum Kind { Linear, Spline, Polar };

	struct Method
	{
		Kind kind;
		bool derivates;
		double d1, d2;
	};

	const double Rad = M_PI / 180;

	thread_local std::string answer;

	std::vector<Fields> Split(const char* buf)
	{
		std::vector<Fields> lines(1, Fields(1));
		for (const char* p = buf ? buf : ""; *p; p++)
		{
			if (*p == '\n') lines.push_back(Fields(1));
			else if (*p == '\t') lines.back().push_back("");
			else if (*p != '\r') lines.back().back() += *p;
		}
		return lines;
	}

	bool Number(const std::string& s, double& d)
	{
		std::istringstream is(s);
		is.imbue(std::locale::classic());
		is >> d;
		return !s.empty() && !is.fail() && (is >> std::ws).eof() && std::isfinite(d);
	}

	// Lines that start with a number.
	std::vector<Fields> Rows(const char* buf)
	{
		std::vector<Fields> all = Split(buf), rows;
		double d;
		for (size_t i = 0; i < all.size(); i++)
			if (Number(all[i][0], d)) rows.push_back(all[i]);
		return rows;
	}

	void Add(Knots& k, const std::string& x, const std::string& y)
	{
		double dx, dy;
		if (Number(x, dx) && Number(y, dy)) k.push_back(std::make_pair(dx, dy));
	}

	// Sorted by x; of points with the same x the first stays.
	void Sort(const Knots& k, Vec& x, Vec& y)
	{
		Knots s(k);
		std::stable_sort(s.begin(), s.end(),
			[](const std::pair<double, double>& a, const std::pair<double, double>& b) { return a.first < b.first; });
		x.clear();
		y.clear();
		for (size_t i = 0; i < s.size(); i++)
			if (x.empty() || s[i].first > x.back())
			{
				x.push_back(s[i].first);
				y.push_back(s[i].second);
			}
	}

	// Second derivatives of the cubic spline through (x, y): natural ends, or slopes s0 and s1 at the ends.
	Vec SecondDerivatives(const Vec& x, const Vec& y, bool slopes, double s0, double s1)
	{
		size_t n = x.size();
		Vec m(n, 0), u(n, 0);
		if (slopes)
		{
			m[0] = -0.5;
			u[0] = 3 / (x[1] - x[0]) * ((y[1] - y[0]) / (x[1] - x[0]) - s0);
		}
		for (size_t i = 1; i + 1 < n; i++)
		{
			double sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
			double p = sig * m[i - 1] + 2;
			m[i] = (sig - 1) / p;
			u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
			u[i] = (6 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
		}
		double qn = 0, un = 0;
		if (slopes)
		{
			qn = 0.5;
			un = 3 / (x[n - 1] - x[n - 2]) * (s1 - (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]));
		}
		m[n - 1] = (un - qn * u[n - 2]) / (qn * m[n - 2] + 1);
		for (size_t k = n - 1; k-- > 0;)
			m[k] = m[k] * m[k + 1] + u[k];
		return m;
	}

	// The spline with second derivatives m at t; with m all 0 it is the straight line between the points.
	double At(const Vec& x, const Vec& y, const Vec& m, double t)
	{
		size_t k = std::upper_bound(x.begin(), x.end(), t) - x.begin();
		k = std::min(std::max(k, (size_t)1), x.size() - 1) - 1;
		double h = x[k + 1] - x[k], a = (x[k + 1] - t) / h, b = (t - x[k]) / h;
		return a * y[k] + b * y[k + 1] + ((a * a * a - a) * m[k] + (b * b * b - b) * m[k + 1]) * h * h / 6;
	}

	Vec Grid(double lo, double hi, unsigned n)
	{
		n = std::max(n, 2u);
		Vec t(n);
		for (unsigned i = 0; i < n; i++) t[i] = lo + (hi - lo) * i / (n - 1);
		return t;
	}

	// The curve through the sorted points (x, y) at the parameters t.
	void Curve(const Vec& x, const Vec& y, const Method& m, const Vec& t, Vec& ox, Vec& oy)
	{
		ox.clear();
		oy.clear();
		if (x.size() < 2)
		{
			ox = x;
			oy = y;
			return;
		}
		if (m.kind != Polar)
		{
			Vec sd = m.kind == Spline ? SecondDerivatives(x, y, m.derivates, m.d1, m.d2) : Vec(x.size(), 0);
			for (size_t i = 0; i < t.size(); i++)
			{
				ox.push_back(t[i]);
				oy.push_back(At(x, y, sd, t[i]));
			}
			return;
		}
		size_t n = x.size() - 1;
		Vec px(x.size()), py(x.size());
		for (size_t i = 0; i <= n; i++)
		{
			px[i] = y[i] * std::sin(x[i] * Rad);
			py[i] = y[i] * std::cos(x[i] * Rad);
		}
		// End slopes dr/da turned into slopes of the plane's coordinates.
		Vec mx = SecondDerivatives(x, px, m.derivates,
			m.d1 * std::sin(x[0] * Rad) + py[0] * Rad, m.d2 * std::sin(x[n] * Rad) + py[n] * Rad);
		Vec my = SecondDerivatives(x, py, m.derivates,
			m.d1 * std::cos(x[0] * Rad) - px[0] * Rad, m.d2 * std::cos(x[n] * Rad) - px[n] * Rad);
		for (size_t i = 0; i < t.size(); i++)
		{
			// The angle nearest to t; past the origin the radius turns negative, so the curve stays continuous.
			double X = At(x, px, mx, t[i]), Y = At(x, py, my, t[i]);
			double a = std::remainder(std::atan2(X, Y) / Rad - t[i], 360.0), r = std::hypot(X, Y);
			if (std::fabs(a) > 90)
			{
				a = std::remainder(a + 180, 360.0);
				r = -r;
			}
			ox.push_back(t[i] + a);
			oy.push_back(r);
		}
	}

	Method Make(Kind kind, bool derivates, float d1, float d2)
	{
		Method m = { kind, derivates, d1, d2 };
		return m;
	}

	const char* Answer(const std::vector<Vec>& lines, unsigned int* len)
	{
		std::ostringstream os;
		os.imbue(std::locale::classic());
		for (size_t i = 0; i < lines.size(); i++)
		{
			if (i > 0) os << '\n';
			for (size_t j = 0; j < lines[i].size(); j++)
				os << (j > 0 ? "\t" : "") << lines[i][j];
		}
		answer = os.str();
		if (len) *len = (unsigned int)answer.size();
		return answer.c_str();
	}

	const char* OneD(const char* buf, unsigned int* len, const Method& m, unsigned int nX)
	{
		std::vector<Fields> lines = Split(buf);
		Knots k;
		for (size_t i = 0; lines.size() > 1 && i < lines[0].size() && i < lines[1].size(); i++)
			Add(k, lines[0][i], lines[1][i]);
		Vec x, y, ox, oy;
		Sort(k, x, y);
		if (!x.empty()) Curve(x, y, m, Grid(x.front(), x.back(), nX), ox, oy);
		return Answer({ ox, oy }, len);
	}

	const char* Column(const char* buf, unsigned int* len, const Method& m, unsigned int row, unsigned int nY)
	{
		std::vector<Fields> rows = Rows(buf);
		Knots k;
		for (size_t i = 0; i < rows.size(); i++)
			if (row < rows[i].size()) Add(k, rows[i][0], rows[i][row]);
		Vec x, y, ox, oy;
		Sort(k, x, y);
		if (!x.empty()) Curve(x, y, m, Grid(x.front(), x.back(), nY), ox, oy);
		return Answer({ ox, oy }, len);
	}

	const char* Wtp(const char* buf, unsigned int* len, const Method& m, unsigned int nX, unsigned int nY)
	{
		std::vector<Fields> rows = Rows(buf);
		std::vector<Vec> xs(rows.size()), ys(rows.size());
		Vec tws(rows.size()), ox, ow, oy;
		for (size_t r = 0; r < rows.size(); r++)
		{
			Knots k;
			for (size_t i = 1; i + 1 < rows[r].size(); i += 2) Add(k, rows[r][i + 1], rows[r][i]);
			Sort(k, xs[r], ys[r]);
			Number(rows[r][0], tws[r]);
		}
		for (unsigned j = 0; !rows.empty() && j < std::max(nY, 1u); j++)
		{
			// The level, and the lines a and b around it (a == b on the first line or with one line).
			double level = nY > 1 ? tws.front() + (tws.back() - tws.front()) * j / (nY - 1) : tws.front();
			size_t b = 0;
			while (b + 1 < rows.size() && tws[b] < level) b++;
			size_t a = b > 0 ? b - 1 : b;
			double w = tws[b] != tws[a] ? (level - tws[a]) / (tws[b] - tws[a]) : 0;
			if (xs[a].empty() || xs[b].empty()) continue;
			double lo = std::max(xs[a].front(), xs[b].front()), hi = std::min(xs[a].back(), xs[b].back());
			Vec t = Grid(lo, std::max(lo, hi), nX), xa, ya, xb, yb;
			Curve(xs[a], ys[a], m, t, xa, ya);
			Curve(xs[b], ys[b], m, t, xb, yb);
			for (size_t i = 0; i < xa.size() && i < xb.size(); i++)
			{
				ox.push_back(xa[i] + w * (xb[i] - xa[i]));
				ow.push_back(level);
				oy.push_back(ya[i] + w * (yb[i] - ya[i]));
			}
		}
		return Answer({ ox, ow, oy }, len);
	}
}

const char* Get1DLinearInterpolation(const char* buf, unsigned int* len, unsigned int nX)
{
	return OneD(buf, len, Make(Linear, false, 0, 0), nX);
}

const char* Get1DSplineInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int nX)
{
	return OneD(buf, len, Make(Spline, bDerivates, D1, D2), nX);
}

const char* Get1DPolarInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int nX)
{
	return OneD(buf, len, Make(Polar, bDerivates, D1, D2), nX);
}

const char* Get2DRowLinearInterpolation(const char* buf, unsigned int* len, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Linear, false, 0, 0), row, nY);
}

const char* Get2DRowSplineInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Spline, bDerivates, D1, D2), row, nY);
}

const char* Get2DRowPolarInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Polar, bDerivates, D1, D2), row, nY);
}

const char* GetWTPLinearInterpolation(const char* buf, unsigned int* len, unsigned int nX, unsigned int nY)
{
	return Wtp(buf, len, Make(Linear, false, 0, 0), nX, nY);
}

const char* GetWTPSplineInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int nX, unsigned int nY)
{
	return Wtp(buf, len, Make(Spline, bDerivates, D1, D2), nX, nY);
}

const char* GetWTPPolarInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int nX, unsigned int nY)
{
	return Wtp(buf, len, Make(Polar, bDerivates, D1, D2), nX, nY);
}

const char* GetWTPRowLinearInterpolation(const char* buf, unsigned int* len, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Linear, false, 0, 0), row, nY);
}

const char* GetWTPRowSplineInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Spline, bDerivates, D1, D2), row, nY);
}

const char* GetWTPRowPolarInterpolation(const char* buf, unsigned int* len, bool bDerivates, float D1, float D2, unsigned int row, unsigned int nY)
{
	return Column(buf, len, Make(Polar, bDerivates, D1, D2), row, nY);
}
