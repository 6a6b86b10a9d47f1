/*
 * Score contract with a settable final score and highscore and first flags, read-only star data,
 * and methods that calculate points, stars and time score.
 */
using System.Runtime.CompilerServices;

public interface IScore
{
	int finalScore
	{
		get;
		set;
	}

	bool isHighscore
	{
		get;
		set;
	}

	bool isFirst
	{
		get;
		set;
	}

	bool AllStars
	{
		get;
	}

	int StarCount
	{
		get;
	}

	void CalculatePoints();

	float CalculateStarsLimit();

	int CalculateStarsCount();

	int CalculateTimeScore();
}
