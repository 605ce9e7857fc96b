using System.Collections.Generic;
using Tutorial;
using Tutorial.Preconditions;
using Tutorial.Steps;

/// <summary>
/// Fluent builder for terrain popup steps. The type defaults to Forest unless SetTutorialType is
/// called.
/// </summary>
public class TutorialStepTerrainBuilder
{
	private string stepId;
	private bool isSavePoint;
	private TutorialType tutorialType = TutorialType.Forest;
	private List<ITutorialPrecondition> preconditions = new List<ITutorialPrecondition>();

	public TutorialStepTerrainBuilder( string stepId, bool isSavePoint )
	{
		this.stepId = stepId;
		this.isSavePoint = isSavePoint;
	}
	
	/// <summary>
	/// Adds a precondition to the step.
	/// </summary>
	/// <returns>The precondition.</returns>
	/// <param name="precondition">Precondition.</param>
	public TutorialStepTerrainBuilder AddPrecondition( ITutorialPrecondition precondition )
	{
		preconditions.Add( precondition );
		return this;
	}

	/// <summary>
	/// Sets the terrain you want displayed in this tutorial popup.
	/// </summary>
	/// <returns>The tutorial type.</returns>
	/// <param name="tutType">Type.</param>
	public TutorialStepTerrainBuilder SetTutorialType( TutorialType tutType)
	{
		tutorialType = tutType;
		return this;
	}
	
	/// <summary>
	/// Creates and adds to batch.
	/// </summary>
	/// <returns>The and add to batch.</returns>
	/// <param name="batch">Batch.</param>
	public TutorialStepTerrainPopup CreateAndAddToBatch( TutorialBatch batch )
	{
		// Constructing the step already instantiates its popup UI, hidden until Start.
		TutorialStepTerrainPopup step = new TutorialStepTerrainPopup( stepId, isSavePoint, tutorialType );
		// Preconditions are attached after construction and before the step enters the batch.
		step.AddPreconditions(preconditions);
		batch.Add( step );
		return step;
	}
	
}
