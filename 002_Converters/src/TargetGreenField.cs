/// <summary>
/// Numbers nine members 201 to 209 in order, three each for Easy, Med and Hard.
/// </summary>
public enum TargetGreenField
{     
      
     
     Easy1 = 201,Easy2,Easy3,
     Med1 = 204,Med2,Med3,
     Hard1 = 207,Hard2,Hard3        
}
