using UnityEngine;

public class PSys_Tweak : MonoBehaviour
{
    // 하나의 그룹으로 생성될 문자.
    public GameObject egg;

    // 문자옆에 생성될 추가 파티클.
    public GameObject glow;

    // 파티클을 Controll할 컴포넌트.
    public ParticleSystemRenderer   pSysR;
    private ParticleSystem          pSys;

    // 트위닝 할 변수들.
    bool boolI;
    private float speedF;
    private float angleX;

    void Awake()
    {
        pSys = gameObject.GetComponent<ParticleSystem>();
        // The inspector value is only the starting speed; OnDisable sets it to 0 for every later
        // enable.
        speedF = pSysR.velocityScale;
    }

    // 특정 시간 후에 속도값을 누적 트윈.
    void Incre()
    {
        boolI = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The random spin is applied every frame, even before the speed ramp begins.
        angleX = Random.Range(0, 360);
        transform.eulerAngles = new Vector3(angleX, 90, 0);
        
        if (boolI == false)
            return;
        

        // Adds one per second; starting from 0 the burst clears about six seconds after the ramp
        // starts, one second after enable.
        speedF += Time.deltaTime;
        pSysR.velocityScale = speedF;
        
        if (speedF > 6)
        {
            boolI = false;
            pSys.Stop();
            pSys.Clear();
        }
    }

    // 파티클 시스템의 컴포넌트가 비활성화 될 때.
    void OnDisable()
    {
        speedF = 0;
        pSysR.velocityScale = speedF;
    }

    // 파티클 시스템의 컴포넌트가 활성화 될 때.
    void OnEnable()
    {
        pSys.Play();
        // Starts the speed ramp one second after the burst begins.
        Invoke("Incre", 1f);
        egg.SetActive(true);
        glow.SetActive(true);
    }
}
